using System;
using System.Collections.Generic;

/// <summary>
/// Data for one queued popup; fields are strings, including the delay, and OnClosePopup receives
/// the clicked button result.
/// </summary>
class PopupData
{
    public string type;         // 팝업종류 Normal, Top, Full
    public string subType;      // 추가타입. Normal => Info(버튼없음), Select(왼쪽적색,오른녹색), YesNo(왼쪽No적색, 오른Yes녹색) 
    public bool opened = false;     // 팝업이 표시된 상태
    public string buttonType;   // 클릭된 버튼종류. yes, no
    public string title;        // 팝업 타이틀
    public string text;         // 텍스트
    public string image;        // 이미지 이름
    /// <summary>
    /// Milliseconds: "1000" is one second.
    /// </summary>
    public string delay;        // 표시되기전 지연시간 1000 == 1초
    public string actionType;   // 버튼 클릭시 하위로 이벤트를 수행할 필요가 있을때 쓰는 용도. ACT_FACEBOOK_POST
    public string actionData;   // 버튼 이벤트에서 쓸 추가 데이터
    public string dataStr;
    public Dictionary<string, string> options;

    public string eventId;      // 이벤트를 구분하기 위한 ID
    public string eventVal;     // 주고 받을 이벤트

    public Action<string> OnClosePopup;
}

//  액션 타입 상수
public class ActionType
{
    public const string NONE = "NONE";                              // 없음
    public const string SHOP_RUBY = "S_RUBY";                       // 상점 Ruby
    public const string SHOP_COIN = "S_COIN";                       // 상점 Coin
    public const string SHOP_HEART = "S_HEART";                     // 상점 Heart
    public const string GACHA_MAIN = "G_MAIN";                      // 가챠 메인
    public const string GACHA_FRIEND = "G_FRIEND";                  // 가챠 친구
    public const string GACHA_NORMAL = "G_NORMAL";                  // 가챠 일반
    public const string GACHA_PREMIUM = "G_PREMIUM";                // 가챠 프리미엄
    public const string INVITE = "INVITE";                          // 친구초대
    public const string SEND_LIFE = "SEND_LIFE";                    // 하트요청 보내기
    public const string MAILBOX = "MAILBOX";                        // 우편함
    public const string ITEM_BUY = "ITEM_BUY";                      // 아이템 구입
    public const string LINK = "LINK";                              // 링크 열기
    public const string TIMELINE_RESULT_RECORD = "TIMELINE_RESULT_RECORD";      //타임라인 기록
    public const string LINEMESSAGE_RESULT_SCOREBOAST = "LINEMESSAGE_RESULT_SCOREBOAST";      //메세지 발송-점수
    public const string TIMELINE_EPISODE_CLEAR = "TIMELINE_EPISODE_CLEAR";      //타임라인 에피소드 클리어
}

//  액션 데이터 타입 상수
public class ActionDataType
{
}
