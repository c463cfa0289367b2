using System.Collections.Generic;
using JsonFx.Json;

namespace lormevex
{
    #region    
    /// <summary>
    /// These texts are static and not readonly, so assigning one changes it for every later reader.
    /// A \n marks a line break in the shown text.
    /// </summary>
    public class ServerStateMsg
    {
        public static string KAKAO_LOGIN_CHECK = "카카오톡\n 로그인 체크중";
        public static string KAKAO_LOGIN = "카카오톡\n 로그인 중";
        public static string KAKAO_GET_MYINFO = "카카오톡에서\n 내정보 가져오는중";
        public static string KAKAO_GET_FREINDS_LIST = "카카오톡에서\n 친구목록 조회중";
        public static string KAKAO_LOGOUT = "카카오톡에 로그인해주세요";
        public static string GAME_SEVER_AUTH = "게임서버에 인증중";
        public static string GAME_SEVER_INIT = "게임서버 준비중";
        public static string EAST_EGG = "안녕하세요. Pandora 개발자 Sampledev 입니다. ^^";
    }

    public class MsgString
    {
        /// <summary>
        /// {from} and {to} are named markers to be replaced by text substitution. string.Format
        /// would throw FormatException on them.
        /// </summary>
        public static string INVITE_DEFAULT = "{from}님이 {to}님을 캔디팡으로 초대합니다.";
        public static string SENDLIFE_DEFAULT = "{from}님이 {to}님께 하트를 보냈습니다.";
    }

    public class ErrorMsgString
    {
        /// <summary>
        /// Returned for every unknown code. It is one shared instance, so changing its fields
        /// affects all later fallbacks.
        /// </summary>
        public static ErrMsg DEFAULT_ERR = new ErrMsg("UNKNOWN", 0);

        /// <summary>
        /// Keys must stay unique. A repeated key makes the initializer throw, and that failure
        /// leaves the whole class unusable. Order does not matter. getErrStr returns these entries
        /// as shared instances.
        /// </summary>
        public static Dictionary<int, ErrMsg> msgDic = new Dictionary<int, ErrMsg>() {
            {-1,new ErrMsg("에러가 생겼습니다 ㅠㅠ\n접속을 다시 시도합니다.",4)}, //에러타입
            {100,new ErrMsg("인증 에러가 발생했어요 ㅠㅠ\n접속을 다시 시도합니다.",4)}, //에러타입
            {101,new ErrMsg("잘못된 요청 오류입니다 ㅠㅠ\n접속을 다시 시도합니다.",4)}, //에러타입
            {102,new ErrMsg("인증 체크가 잘못되었습니다 ㅠㅠ\n접속을 다시 시도합니다.",4)}, //에러타입
            {103,new ErrMsg("서버가 업데이트 되었습니다.\n접속을 다시 시도합니다.",4)}, //에러타입
            {104,new ErrMsg("새버전이 나왔어요.\n업데이트 하러 가시겠습니까?",3)}, //에러타입
            {105,new ErrMsg("연결에 실패했어요 ㅠㅠ\n접속을 다시 시도합니다.",4)}, //에러타입
            {106,new ErrMsg("잘못된 사용자 아이디 입니다 ㅠㅠ\n접속을 다시 시도합니다.",4)}, //에러타입
            {107,new ErrMsg("잘못된 요청입니다 ㅠㅠ\n접속을 다시 시도합니다.",4)}, //에러타입
            {108,new ErrMsg("내부 연산 에러가 발생하였습니다.\n접속을 다시 시도합니다.",4)}, //에러타입
            {109,new ErrMsg("게임 초기화중 에러가 발생하였습니다.\n접속을 다시 시도합니다.",4)}, //에러타입
            {151,new ErrMsg("결제에 문제가 생겼어요.\n고객센터로 문의 부탁드립니다.",5)}, //에러타입
            {152,new ErrMsg("결제 정보 업데이트에 실패했어요.\n고객센터로 문의 부탁드립니다.",5)}, //에러타입
            {99,new ErrMsg("잠시 수정작업 중입니다 . 잠시 후 다시 접속해 주세요.",4)},//점검중

            {110,new ErrMsg("로그인이 잘 안되고 있어요 ㅠㅠ 재인증을 시도합니다.",2)}, //에러타입
            {111,new ErrMsg("인터넷이 불안해요 ㅠㅠ, 재인증을 시도합니다.",2)}, //에러타입

            {140,new ErrMsg("문제가 발생하여\n접속을 다시 시도합니다.",4)}, //에러타입
            {160,new ErrMsg("문제가 발생하여\n접속을 다시 시도합니다.",4)}, //에러타입
            {170,new ErrMsg("아직 재가입 하실수 없습니다.",4)}, //에러타입
            {600,new ErrMsg("데이터 수정 에러.",4)}, //에러타입

            {700,new ErrMsg("게임 진행중 에러가 발생했습니다.\n다시 시도해 주세요.",1)}, //에러타입

            {720,new ErrMsg("하트가 부족해요 ㅠㅠ",1)}, //에러타입
            {721,new ErrMsg("아이템 정보가 잘못되었어요.",1)}, //에러타입
            {722,new ErrMsg("하트가 부족해요 ㅠㅠ",1)}, //에러타입
            {723,new ErrMsg("코인이 부족해요 ㅠㅠ",1)}, //에러타입
            {725,new ErrMsg("사용할수 없는 아이템입니다.",1)}, //에러타입

            {731,new ErrMsg("캔디가 부족해요 ㅠㅠ",1)}, //에러타입
            {732,new ErrMsg("금화가 부족해요 ㅠㅠ",1)}, //에러타입

            {750,new ErrMsg("잠시후 다시 보내세요.",1)}, //에러타입
            {751,new ErrMsg("lifeMsgCode",1)}, //에러타입
            {780,new ErrMsg("초대에 실패했어요 ㅠㅠ\n다시 시도 하겠습니다.",1)}, //에러타입

            {790,new ErrMsg("이벤트 처리에 실패.",0)}, //에러타입

            {5001,new ErrMsg("게임종류가 잘못되었어요.\n고객센터로 문의주세요.",5)}, //에러타입

            {5002,new ErrMsg("잘못된 결제 정보입니다. \n고객센터로 문의주세요.",0)}, //에러타입
            {5003,new ErrMsg("잘못된 결제 아이템입니다. \n고객센터로 문의주세요.",5)}, //에러타입
            {5004,new ErrMsg("주문정보가 잘못되었습니다. \n고객센터로 문의주세요.",5)}, //에러타입
            {5005,new ErrMsg("로그 기록에 문제가 있습니다. \n고객센터로 문의주세요.",5)}, //에러타입
            {5006,new ErrMsg("금화 갱신에 문제가 있습니다. \n고객센터로 문의주세요.",5)}, //에러타입
            {5007,new ErrMsg("결제 완료가 되지 않았어요 ㅠㅠ \n고객센터로 문의주세요.",5)},
            {752,new ErrMsg("하트보내기에 실패하였습니다.",1)}, //에러타입
            {760,new ErrMsg("잘못된 선물입니다.",1)}, //에러타입 

            {112,new ErrMsg("사용이 제한된 계정입니다.\n고객센터로 문의바랍니다.",5)}, //에러타입
            {6001,new ErrMsg("ERRLEVEL_1",1)},
            {6002,new ErrMsg("ERRLEVEL_2",2)},
            {6003,new ErrMsg("ERRLEVEL_3",3)},
            {6004,new ErrMsg("ERRLEVEL_4",4)},
            {6005,new ErrMsg("ERRLEVEL_5",5)},
            {6006,new ErrMsg("ERRLEVEL_6",6)},

            {10001,new ErrMsg("인터넷환경이 불안정해요 ㅠㅠ\n접속을 다시 시도합니다.",4)},//닷넷상 NotFound 
            {10000,new ErrMsg("통신 문제로 데이터가 오지 않아\n접속을 다시 시도합니다.",4)},//로딩 TIME OUT 
            {10002,new ErrMsg("보안상 문제가 발생하여\n접속을 다시 시도합니다.",4)},//데이터의 무결성을 보장받지 못해서 
            {10003,new ErrMsg("너무 많은 요청이 있습니다.\n잠시후 다시 시도해주세요.",4)},
            {10005,new ErrMsg("다시 로그인을\n 시도 해주세요.",2)},
            {10004,new ErrMsg("네트워크 연결이 끊겨있습니다.",4)},
        };
        /// <summary>
        /// Never returns null. Any code missing from msgDic, such as 0, gets DEFAULT_ERR with level
        /// 0.
        /// </summary>
        public static ErrMsg getErrStr(int ErrCode)
        {
            if (msgDic.ContainsKey(ErrCode))
            {
                return msgDic[ErrCode];
            }
            else
            {
                return DEFAULT_ERR;
            }
        }
        
    }

    /// <summary>
    /// The constructor always overwrites the empty default, so a null _msg leaves msg null.
    /// errlevel is not range-checked; the table uses 0 to 6.
    /// </summary>
    public class ErrMsg
    {
        public string msg = string.Empty;
        public int errlevel;
        public ErrMsg(string _msg, int level)
        {
            msg = _msg;
            errlevel = level;
        }
    }

    #endregion
}

#region  Others models
public class P_Character
{
    public string cType;
    public int slot;
}

public class P_Popup
{
    public string type;				// 팝업 분류		EVENT / EPISODE
    public string subType;			// 서브 분류		고객 정의
    public string text;					// 팝업 문구
    public string image;				// 이미지 주소 /media/...
    /// <summary>
    /// Carried as a string, so it must be parsed before it can be used as a number of milliseconds.
    /// </summary>
    public string delay;				// 팝업 출력 딜레이	ms 단위
    public string buttonType;		// 보상 타입		고객 정의
    public string actionType;
    public string actionData;		// 보상		고객 정의
    public string eventId;
    public string eventVal;
    public Dictionary<string, string> options;
}

public class P_Event
{
    public string eventId;
    public string thumbnail;
    public string title;
    public string text;				// 작은 글자
    public string buttonType;
    public string popupType;
    public string popupSize;
    public string popupText;		// 큰 글자
    public string popupImage;		// 중앙 이미지
    public string popupButton;
    public string actionType;
    public string actionData;
    public Dictionary<string, string> datas;

}

//HEART : 하트		COIN : 코인		CANDY : 캔디		FRIEND_POINT : 친구 포인트
//ITEM_0 ~ ITEM_47 : 각 아이템			EPISODE_UNLOCK : 에피소드 잠김 해제 아이템
public class P_PriceData
{

    public P_Ruby[] ruby;
    public P_BasePrice[] gold;
    public P_BasePrice[] life;
    public P_BasePrice[] item;
    public string[] itemDisplayList;
    public P_BasePrice[] continueData;
    public P_RandomBox[] randomBox;
    public P_BasePrice[] episodeUnlockItem;
    public P_BadgeStore badgeStore;
    /// <summary>
    /// ToS_INIT has priceHash and textHash fields of its own.
    /// </summary>
    public string priceHash;
    public string textHash;
    public string options;
}
#endregion

#region   Base Models
/// <summary>
/// Field names double as JSON keys, so renaming one changes the wire format.
/// </summary>
public class ToS_BASE
{
    public string userId;
    public string accessToken;
    public string lang;		// ja, ko, en, zh-hans, zh-hant (optional)
}

// JSON BASE IN/OUT

public class ToC_BASE
{

    //이 항목은 Json_Object에 담기지 않고 분리되어 있으며,
    //Contents중 해당 값이 존재할경우에만 셋팅하면 됨.
    public string cmd;
    /// <summary>
    /// Each of these may be absent from a reply and then stays null after deserialization. Check
    /// before use.
    /// </summary>
    public P_ChangedRuby C_Ruby;
    public P_ChangedGold C_Gold;
    public P_ChangedLife C_Life;
    public P_ChangedFP C_FP;

    public Dictionary<string, string> C_TextDatas;
    public P_Popup[] C_Popups;
    public Dictionary<string, Dictionary<string, string>> C_EventDatas;
    public P_PriceData C_PriceData;
    public string C_MailCount;
    public P_Character[] C_Characters;
    /// <summary>
    /// Item numbers arrive as string keys because JSON object keys are strings. Convert them before
    /// using them as indexes.
    /// </summary>
    public Dictionary<string, int> C_ItemDatas;    //{"1":3,"8":5,"20":1},
    public Dictionary<string, int> C_Badge;         //{"949":2,"950":1},
    public P_Episode[] C_Episode;
}
#endregion
#region  AUTH
/// <summary>
/// Not derived from ToS_BASE. It has no accessToken field, and ToC_AUTH is the reply that carries
/// one.
/// </summary>
public class ToS_AUTH
{
    public string userId;
    public string lineAccessToken;
    public string verifyToken;
    public string clientVersion;
    public string osType;
    public string deviceInfo;
    public string osVersion;
    public string osInfo;
    public string lang;		// ja, ko, en, zh-hans, zh-hant (optional)
    public string[] friendIds; // 친구 id array		{1,2,3, .. n}
}

public class ToC_AUTH
{
    public string cmd;		// 사용되지 않음
    public string resourceUrl;
    public string gameUrl;
    public string accessToken;
    public string userId;
}
#endregion
#region CHECK
public class ToC_CHECK
{
    public string cmd;		// 사용되지 않음
    public int mode;		// 0(OK) / 1(NEXT SCREEN) / 2(RETRY) / 98(DEFAULT) / 99(DIRECT URL)
    public string message;	// message to show to user
    public string authUrl;	// 인증 서버 주소
    public string updateUrl;	// 업데이트 팝업의 확인 버튼 누를 시에 실행 
}
#endregion
#region INIT

/// <summary>
/// Inherits userId, accessToken and lang from ToS_BASE, so those keys are sent along with these
/// fields.
/// </summary>
public class ToS_INIT : ToS_BASE
{
    public string deviceToken;	// (optional), AOS, iOS
    public string priceHash;
    public string textHash;
    public int friendLoadFlag; // chatting element check

}

/// <summary>
/// Inherits every C_ field from ToC_BASE. Those fields stay null when the reply omits them.
/// </summary>
public class ToC_INIT : ToC_BASE
{
    public P_Stage[] stageInfo;		// P_Stage array
    public int stageNumber; // last stage number
    public int stageStar;		// last stage star
    public int attendance;	// 출석체크(일), 최대 7일
    public string[] existCharacter;
    public P_Friend[] friendDatas;
    public P_StageFriend[] stageFriendDatas;
    public int maxFP;
    public int socialFlag;
    public Dictionary<string, string> options;
}
#endregion
#region  BUY_ITEM
public class ToS_BUY_ITEM : ToS_BASE
{
    public string itemCode;
    public string priceType;
    public int price;	// price, only for naver market
    public int amount;		// 구입 수량

    public Dictionary<string, string> options; // optional, {"LINK_EP":5}
}

public class ToC_BUY_ITEM : ToC_BASE
{
    public string itemCode;// ITEM_XX
    public int buyFlag;
    public P_RandomReward reward;
    public Dictionary<string, string> options;
    public int openStage;
}
#endregion
