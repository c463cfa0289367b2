/*
 * Connects the game to a native login, social and billing layer through an LGUnityBehavior
 * component. Each request method builds an LGUnityRequestDataModel with a service id, a random
 * transaction id and usually a JSON body, then hands it to behavior.callNative along with a
 * callback that parses the reply through getResponseModel. Startup runs as a chain driven by
 * LoginManager: Init's callback registers the lifecycle listeners and calls NextStep, and the
 * friend and product callbacks and the successful launch handlers advance it again. Launch data
 * fills the token, address, app-info and localUser fields, and the game-server address is copied
 * into LormevexServer. Friend lists go into appFriends and nonAppFriends, and prices go into
 * productInfoDic, which DoInAppPurchase reads later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using System.Text;
using UnityJson;
using LGUnity;
using MiniJSON;

public class LineManager : MonoBehaviour {
	public bool devbuild = false;
	public bool clearDownloadAsset = false;
	//test
	public bool testLogin;
	public bool debugLog;
	//device info
	private string countryCode;
	private string languageCode;
	/// <summary>
	/// Set from the launch message's loginType by onGameStart and onGamePause through
	/// Convert.ToInt32, so either a number or a numeric string is accepted. It stays 0 until such a
	/// message arrives.
	/// </summary>
	[HideInInspector]
	public int loginType = 0;

	private LGUnityBehavior behavior;
	/// <summary>
	/// Shared by every instance and created once in Start. Every transaction id comes from Next(0,
	/// 100000000), so ids range from 0 to 99999999 and may repeat.
	/// </summary>
	private static System.Random random;

	/// <summary>
	/// Set in Awake. The testLogin guards read instance.testLogin rather than this object's own
	/// field, so the LineManager that woke last decides.
	/// </summary>
	public static LineManager instance;
	/// <summary>
	/// These four values are sent only by Init, as the appId, configKey, connectionTimeout and
	/// gcmProjectNumber properties of the init request.
	/// </summary>
	[HideInInspector]
	public string appID = "YOUR_APP_ID";
	[HideInInspector]
	public string configKey = "YOUR_CONFIG_KEY";
	[HideInInspector]
	public int connectionTimeout = 10000;
	[HideInInspector]
	public string gcmProjectNumber = "YOUR_GCM_PROJECT_NUMBER";

	/// <summary>
	/// Written from launch messages but not read anywhere else in this class.
	/// </summary>
	private string authType = string.Empty;
	/// <summary>
	/// Refreshed by onGameStart, onGamePause and reverseCallbackFromCore; whichever message arrives
	/// last wins.
	/// </summary>
	[HideInInspector]
	public string verifyToken = string.Empty;
	[HideInInspector]
	public string accessToken = string.Empty;
	/// <summary>
	/// Filled from launch messages. A key that is absent leaves the earlier value in place. Of all
	/// these fields, only GAMESERVER_ADDRESS is passed on, to LormevexServer.instance.authURL.
	/// </summary>
	private string PUSH_SERVER_ADDRESS = string.Empty;
	private string GAMESERVER_ADDRESS = string.Empty;
	private string CDNSERVER_ADDRESS = string.Empty;
	private string SCCSERVER_ADDRESS = string.Empty;
	private string LGPROXYSERVER_ADDRESS = string.Empty;
	private string GUESTAUTHSERVER_ADDRESS = string.Empty;
	private string BILLINGWSERVER_ADDRESS = string.Empty;
	private string TERMS_ADDRESS = string.Empty;
	private string appVersion = string.Empty;
	private string marketBrowserLink = string.Empty;
	private string marketAppLink = string.Empty;
	//line user info
	public LineUserData localUser = new LineUserData();
	/// <summary>
	/// Both dictionaries are keyed by mid. appFriends is filled by callback_getMyGameFriends and
	/// nonAppFriends by the friends coroutine, which skips any mid already in appFriends. Fetching
	/// game friends first therefore keeps the two sets disjoint.
	/// </summary>
	public Dictionary<string, LineUserData> appFriends = new Dictionary<string, LineUserData>();
	public Dictionary<string, LineUserData> nonAppFriends = new Dictionary<string, LineUserData>();

	//MessageId
	private string[] TemplateId_InviteFriends = new string[]{"lgsweets_invite_en", "lgsweets_invite_jp", "lgsweets_invite_th", "lgsweets_invite_tw"}; 
	/// <summary>
	/// Each template array holds four ids, indexed by the int value of LanguageManager.setLang. The
	/// SendMessage_ methods keep entry 0 when that value is 4 or more.
	/// </summary>
	private string[] TemplateId_RequestHearts = new string[]{"lgsweets_request_heart_en", "lgsweets_request_heart_jp", "lgsweets_request_heart_th", "lgsweets_request_heart_tw"};
	private string[] TemplateId_RequestTickets = new string[]{"lgsweets_request_ticket_en", "lgsweets_request_ticket_jp", "lgsweets_request_ticket_th", "lgsweets_request_ticket_tw"};
	private string[] TemplateId_ReceiveHearts = new string[]{"lgsweets_receive_heart_en", "lgsweets_receive_heart_jp", "lgsweets_receive_heart_th", "lgsweets_receive_heart_tw"};
	private string[] TemplateId_SendTickets = new string[]{"lgsweets_receive_ticket_en", "lgsweets_receive_ticket_jp", "lgsweets_receive_ticket_th", "lgsweets_receive_ticket_tw"};
	private string[] TemplateId_BoastStages = new string[]{"lgsweets_ranking_en", "lgsweets_ranking_jp", "lgsweets_ranking_th", "lgsweets_ranking_tw"};
	private string[] TemplateId_BoastScores = new string[]{"lgsweets_score_en", "lgsweets_score_jp", "lgsweets_score_th", "lgsweets_score_tw"};

	/// <summary>
	/// Keyed by a store item's p_code. It is rebuilt by callback_getProductsInfo and read by
	/// DoInAppPurchase for price, currency and location.
	/// </summary>
	public Dictionary<string, ProductInfo> productInfoDic = new Dictionary<string, ProductInfo>();

	/// <summary>
	/// Awake runs before any Start in the scene, so other components can reach LineManager.instance
	/// from their own Start.
	/// </summary>
	void Awake(){
		instance = this;
	}
		
	// Use this for initialization
	void Start () {		
		// random and behavior only exist after this Start has run. A request sent earlier would
		// reach a null field.
		if(random == null) random = new System.Random();
		// The bridge component lives on a new GameObject named LGUnityBehavior.gGameObjectName,
		// and every callNative in this class goes through it.
		GameObject fGameObject = new GameObject(LGUnityBehavior.gGameObjectName);
		behavior = fGameObject.AddComponent<LGUnityBehavior>();
	}

	/// <summary>
	/// Empties only the two friend dictionaries; localUser, productInfoDic and the tokens are kept.
	/// Run it before friends are fetched again, because the friend callbacks use Dictionary.Add,
	/// which throws on a mid that is already present.
	/// </summary>
	public void ClearData(){
		appFriends.Clear();
		nonAppFriends.Clear();
	}

	/// <summary>
	/// Does nothing under test login; otherwise it delegates to
	/// LGUnityController.Instance.cleanObject.
	/// </summary>
	public void ClearLine(){	if(instance.testLogin) return;
		LGUnity.LGUnityController.Instance.cleanObject();
	}

	/// <summary>
	/// Starts the login chain. The reply goes to callback_init, which registers the listeners and
	/// advances LoginManager whether or not init succeeded. Unlike most requests here, it also runs
	/// when testLogin is set.
	/// </summary>
	public void Init(){
		Debug.Log("line init ");
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("appId", appID);
		param.Add("configKey", configKey);
		param.Add("connectionTimeout", connectionTimeout);
		param.Add("gcmProjectNumber", gcmProjectNumber);

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "init";
		// Replies are routed by the closure handed to callNative, not matched by this id anywhere
		// in this class.
		dataModel.transactionId = random.Next (0, 100000000).ToString ();

		dataModel.request = makeJsonString(param);
		behavior.callNative((string aParam) => {
			callback_init(aParam);
		}, dataModel);
	}

	/// <summary>
	/// callback_login only logs the reply. The tokens and profile fields in this class are set by
	/// the onGameStart and onGamePause listeners instead.
	/// </summary>
	public void Login(){
		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "login";
		dataModel.transactionId = random.Next (0, 100000000).ToString ();

		behavior.callNative((string aParam) => {
			callback_login(aParam);
		}, dataModel);
	}

	/// <summary>
	/// Asks for one page of up to 500 entries starting at position 1; no further pages are
	/// requested. The reply fills appFriends and then advances LoginManager.
	/// </summary>
	public void GetMyGameFriends(){		if(instance.testLogin) return;
		string transactionId = random.Next (0, 100000000).ToString ();
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("display", 500);
		param.Add("start", 1);

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "getMyGameFriends";
		dataModel.transactionId = transactionId;
		dataModel.request = makeJsonString(param);

		behavior.callNative((string aParam) => {
			callback_getMyGameFriends(aParam);
		}, dataModel);
	}
		
	//getMyFriends
	public void GetMyFriends(){		if(instance.testLogin) return;
		// Uses the same single page of 500 as GetMyGameFriends. Call it after the game-friends
		// reply has been handled, since the coroutine's appFriends check is the only thing that
		// keeps game friends out of nonAppFriends.
		string transactionId = random.Next (0, 100000000).ToString ();
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("display", 500);
		param.Add("start", 1);

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "getMyFriends";
		dataModel.transactionId = transactionId;
		dataModel.request = makeJsonString(param);

		behavior.callNative((string aParam) => {
			callback_getMyFriends(aParam);
		}, dataModel);
	}

	/// <summary>
	/// Example: a setLang with int value 2 picks TemplateId_InviteFriends[2], while a value of 4 or
	/// more fails the test and keeps entry 0. Every SendMessage_ method below repeats this pick
	/// with its own array.
	/// </summary>
	public void SendMessage_InviteFriend(string toUserId, string fromNickName){
		string templateId = TemplateId_InviteFriends[0];
		if((int)LanguageManager.setLang < 4) templateId = TemplateId_InviteFriends[(int)LanguageManager.setLang];
		SendLineMessage(templateId, toUserId, fromNickName);
	}

	public void SendMessage_SendHeart(string toUserId, string fromNickName){
		string templateId = TemplateId_ReceiveHearts[0];
		if((int)LanguageManager.setLang < 4) templateId = TemplateId_ReceiveHearts[(int)LanguageManager.setLang];
		SendLineMessage(templateId, toUserId, fromNickName);
	}

	/// <summary>
	/// The nickname passed here names the recipient, yet SendLineMessage still places it in the
	/// owner field of msg, the same as the sender's name in the other methods.
	/// </summary>
	public void SendMessage_RequestHeart(string toUserId, string toNickName){
		string templateId = TemplateId_RequestHearts[0];
		if((int)LanguageManager.setLang < 4) templateId = TemplateId_RequestHearts[(int)LanguageManager.setLang];
		SendLineMessage(templateId, toUserId, toNickName);
	}

	public void SendMessage_RequestTicket(string toUserId, string fromNickName){
		string templateId = TemplateId_RequestTickets[0];
		if((int)LanguageManager.setLang < 4) templateId = TemplateId_RequestTickets[(int)LanguageManager.setLang];
		SendLineMessage(templateId, toUserId, fromNickName);
	}

	public void SendMessage_SendTicket(string toUserId, string fromNickName){
		string templateId = TemplateId_SendTickets[0];
		if((int)LanguageManager.setLang < 4) templateId = TemplateId_SendTickets[(int)LanguageManager.setLang];
		SendLineMessage(templateId, toUserId, fromNickName);
	}

	public void SendMessage_BoastStage(string toUserId, string fromNickName){
		string templateId = TemplateId_BoastStages[0];
		if((int)LanguageManager.setLang < 4) templateId = TemplateId_BoastStages[(int)LanguageManager.setLang];
		SendLineMessage(templateId, toUserId, fromNickName);
	}

	public void SendMessage_BoastScore(string toUserId, string fromNickName){
		string templateId = TemplateId_BoastScores[0];
		if((int)LanguageManager.setLang < 4) templateId = TemplateId_BoastScores[(int)LanguageManager.setLang];
		SendLineMessage(templateId, toUserId, fromNickName);
	}

	/// <summary>
	/// Builds a sendMessage request for a single recipient. Under test login the message is
	/// dropped, and under guest login LeadLineLogin starts instead, so nothing is sent in either
	/// case.
	/// </summary>
	void SendLineMessage(string templateId, string userId, string nickName){
		Debug.Log("SendLineMessage " + templateId + " " + userId + " " + nickName);
		if(instance.testLogin) return;

		if(GameData.guestLogin){//09/21
			instance.LeadLineLogin();
			return;
		}


		Debug.Log("SendLineMessage 1");
		string transactionId = random.Next (0, 100000000).ToString () ;
		Dictionary<string, object> param = new Dictionary<string, object>();

		Debug.Log("SendLineMessage 2");
		// The one-element recipient array is turned into its JSON text before it goes into param
		// as userIds.
		JSONArray userids = new JSONArray();
		userids.Add(userId);

		Debug.Log("SendLineMessage 3");

		Debug.Log("(ToString)userids:" + userids.ToString());
		param.Add("userIds", userids.ToString());
		param.Add("templateId", templateId);

		Debug.Log("SendLineMessage 4");
		// msg carries only an owner property holding the nickname. subMsg, altMsg and linkMsg are
		// each the text of an empty dictionary, which makeJsonString writes as an empty object.
		Dictionary<string, object> param0 = new Dictionary<string, object>();
		param0.Add("owner", nickName);
		Debug.Log(">>>>>>>>>>>>>>>>>>> Check[0]:" + makeJsonString(param0));


		Dictionary<string, object> param2 = new Dictionary<string, object>();
		Debug.Log(">>>>>>>>>>>>>>>>>>> Check[2]:" + makeJsonString(param2));


		Dictionary<string, object> param3 = new Dictionary<string, object>();
		Debug.Log(">>>>>>>>>>>>>>>>>>> Check[4]:" + makeJsonString(param3));

		Debug.Log("SendLineMessage 5");
		Dictionary<string, object> param4 = new Dictionary<string, object>();
		Debug.Log(">>>>>>>>>>>>>>>>>>> Check[6]:" + makeJsonString(param4));
			
		// All four message parts are already serialized text when they are added here; the outer
		// request is serialized once more below.
		param.Add("msg", makeJsonString(param0));
		param.Add("subMsg", makeJsonString(param2));
		param.Add("altMsg", makeJsonString(param3));
		param.Add("linkMsg", makeJsonString(param4));

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "sendMessage";
		dataModel.transactionId = transactionId;

		dataModel.request = makeJsonString(param);
		Debug.Log("SendLineMessage 6 " + dataModel.request);
		behavior.callNative(delegate(string aParam) {
			callback_sendLineMessage(aParam);
		}, dataModel);
		Debug.Log("SendLineMessage 7");
	}

	/// <summary>
	/// Shows the loading indicator and sets isLeadLineLogin, so the indicator is hidden once the
	/// app comes back to the foreground. The native reply itself only gets logged.
	/// </summary>
	public void LeadLineLogin(){		if(instance.testLogin) return;
		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "leadLineLogin";
		dataModel.transactionId = random.Next (0, 100000000).ToString () ;
		behavior.callNative((string aParam) => {
			callback(aParam);
		}, dataModel);

		isLeadLineLogin = true;
		UIMgr.instance.ShowLoadingProgress();
	}

	/// <summary>
	/// True from LeadLineLogin until the next OnApplicationPause(false).
	/// </summary>
	private bool isLeadLineLogin = false;
		
	/// <summary>
	/// Unity passes false when the app resumes. Only that case, with a lead login pending, hides
	/// the loading indicator and clears the flag; a pause without a lead login changes nothing.
	/// </summary>
	void OnApplicationPause(bool flag){
		Debug.Log("SceneManager OnApplicationPause " + flag);
		if(!flag && isLeadLineLogin){
			isLeadLineLogin = false;
			UIMgr.instance.HideLoadingProgress();
		}
	}

	/// <summary>
	/// Sends deleteAuthInfo with a body that holds isLine set to true, written with JsonWriter
	/// directly. testLogin does not block it. onGameStart calls it when a launch fails for a user
	/// who is not a guest.
	/// </summary>
	public void Logout(){
		StringBuilder param = new StringBuilder();
		UnityJson.JsonWriter jsonWriter = new UnityJson.JsonWriter(param);
		jsonWriter.WriteObjectStart();
		jsonWriter.WritePropertyName("isLine");
		jsonWriter.Write(true);
		jsonWriter.WriteObjectEnd();

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "deleteAuthInfo";
		dataModel.transactionId = random.Next (0, 100000000).ToString () ;
		dataModel.request = param.ToString();

		behavior.callNative((string aParam) => {
			callback_logout(aParam);
		}, dataModel);
	}

	/// <summary>
	/// Requests the notice screen with requestToServer set to true; the shared callback only logs
	/// the reply.
	/// </summary>
	public void ShowNotice(){
		Debug.Log("ShowNotice");
		if(instance.testLogin) return;
		StringBuilder param = new StringBuilder();
		UnityJson.JsonWriter jsonWriter = new UnityJson.JsonWriter(param);
		jsonWriter.WriteObjectStart();
		jsonWriter.WritePropertyName("requestToServer");
		jsonWriter.Write(true);
		jsonWriter.WriteObjectEnd();

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "showNotice";
		dataModel.transactionId = random.Next (0, 100000000).ToString();
		dataModel.request = param.ToString();

		behavior.callNative((string aParam) => {
			callback(aParam);
		}, dataModel);
	}

	/// <summary>
	/// Notice and help pass no term id, so ShowBoard sends them as showBoard. The two terms helpers
	/// pass both an id and a title, so they go out as showBoardWithTermId.
	/// </summary>
	public void ShowBoardNotice(){
		ShowBoard("notice", string.Empty, string.Empty);
	}

	public void ShowBoardHelp(){
		ShowBoard("help", string.Empty, string.Empty);
	}

	public void ShowBoardTerms_eBizRules(){
		ShowBoard("terms", "LGAPP_ebiz_rules", "特定商取引法の表記");
	}

	public void ShowBoardTerms_sikin(){
		ShowBoard("terms", "LGSWEET_sikin", "資金決済法に基づく表示");
	}
		
	/// <summary>
	/// termId picks the service: null or empty sends showBoard, and any other value sends
	/// showBoardWithTermId. category, termId and title are sent in both cases, empty ones included.
	/// </summary>
	public void ShowBoard(string category, string termId, string title){
		Debug.Log("ShowBoard "  + category + " " + termId);
		if(instance.testLogin) return;
		string transactionId = random.Next (0, 100000000).ToString();
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("category", category);
		param.Add("termId", termId);
		param.Add("title", title);

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		if( string.IsNullOrEmpty(termId) )
			dataModel.serviceId = "showBoard";
		else
			dataModel.serviceId = "showBoardWithTermId";

		dataModel.transactionId = transactionId;
		dataModel.request = makeJsonString(param);

		behavior.callNative((string aParam) => {
			callback(aParam);
		}, dataModel);
	}

	// productId
	public void DoInAppPurchase(string productId, string reservationOrderId){
		// testLogin does not block this. The transaction id gets an inAppBill prefix and is sent
		// twice, as the model's transactionId and as txid in the body; a draw of 4821 gives
		// inAppBill4821.
		Debug.Log("BuyRuby 6");
		string transactionId = "inAppBill" + random.Next(0, 100000000).ToString();

		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("txid", transactionId);
		param.Add("cpId", "YOUR_CP_ID");
		param.Add("productId", productId);

		Debug.Log("BuyRuby 7");
			
		param.Add("reservationOrderId", reservationOrderId);
		// The reservation fields are fixed for every purchase: reservationStatus 0 and
		// isVirtualPurchase false.
		param.Add("reservationStatus", 0);
		param.Add("isVirtualPurchase", false);

		Debug.Log("BuyRuby 8");
		// Price, currency and location come from productInfoDic, which callback_getProductsInfo
		// filled. If that product was never fetched, price is sent as the string 0 rather than a
		// number, with empty currency and location.
		if(productInfoDic.ContainsKey(productId)){
			ProductInfo productInfo = productInfoDic[productId];
			Debug.Log("BuyRuby 9");
			param.Add("price", productInfo.price);
			Debug.Log("BuyRuby 10");
			param.Add("currency", productInfo.currency);
			Debug.Log("BuyRuby 11");
			param.Add("location", productInfo.location);
			Debug.Log("BuyRuby 12");
		}else{
			param.Add("price", "0");
			param.Add("currency", string.Empty);
			param.Add("location", string.Empty);
			Debug.Log("BuyRuby 12");
		}

		Debug.Log("BuyRuby 13");

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "doInAppPurchase";
		dataModel.transactionId = transactionId;
		dataModel.request = makeJsonString(param);
		behavior.callNative( delegate (string aParam) {
			callback_doInAppPurchase(aParam);
		}, dataModel);
		Debug.Log("BuyRuby 14");
	}

	/// <summary>
	/// Sends no body, and the shared callback only logs the reply.
	/// </summary>
	public void SetClientInfoToPush(){		Debug.Log("SetClientInfoToPush");
		if(instance.testLogin) return;
		string transactionId = random.Next (0, 100000000).ToString () ;
		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "setClientInfoToPush";
		dataModel.transactionId = transactionId;
		behavior.callNative((string aParam) => {
			callback(aParam);
		}, dataModel);
	}

	/// <summary>
	/// Its reply drives callback_getProductsInfo, which advances LoginManager. With testLogin set,
	/// neither the request nor that NextStep happens.
	/// </summary>
	public void GetProductsInfo(){
		if(instance.testLogin) return;
		string transactionId = random.Next (0, 100000000).ToString () ;
		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "getProductsInfo";
		dataModel.transactionId = transactionId;
		behavior.callNative((string aParam) => {
			callback_getProductsInfo(aParam);
		}, dataModel);
	}

	/// <summary>
	/// Rebuilds productInfoDic from the reply, keeping only products whose key matches a ruby
	/// item's p_code in StoreDatas. The dictionary is cleared first, so a failed reply leaves it
	/// empty, and NextStep runs whatever the status.
	/// </summary>
	public void callback_getProductsInfo(string aParam){
		productInfoDic.Clear();
		Debug.Log("callback_getProductsInfo !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);
		// The nested result can arrive as a quoted JSON string. Dropping the quote next to each
		// brace, and later every backslash, turns it into a plain object for MiniJSON. Example:
		// RstMsg:"{\"p\":\"1\"}" becomes RstMsg:{\"p\":\"1\"} and then RstMsg:{"p":"1"}.
		// getResponseModel already reads the text after the first step.
		aParam = aParam.Replace("\"{", "{");
		aParam = aParam.Replace("}\"", "}");

		LGUnityResponseModel responseModel = getResponseModel(aParam);

		if(responseModel.status == 0){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);
			Debug.Log("responseModel.RstMsg:" + responseModel.RstMsg.ToString());
			aParam = aParam.Replace("\\", string.Empty);
			Debug.Log("callback_getProductsInfo 1");
			Dictionary<string, object> Ret = Json.Deserialize(aParam) as Dictionary<string, object>;
			Debug.Log("callback_getProductsInfo 2");
			if(Ret.ContainsKey("RstMsg")){
				Debug.Log("callback_getProductsInfo 3");
			}else{
				Debug.Log("callback_getProductsInfo 4");
			}

			Dictionary<string, object> productList = Ret["RstMsg"] as Dictionary<string, object>;
			Debug.Log("callback_getProductsInfo 5");
			// Walks the store's ruby items rather than the reply, so products the store does not
			// list are ignored, and items with no match get no entry.
			for(int i = 0; i < StoreDatas.instance.rubyItems.Count; i++){
				Debug.Log("callback_getProductsInfo 6");
				StoreItemData iStoreItemData = StoreDatas.instance.rubyItems[i];
				string pCode = iStoreItemData.p_code;
				Debug.Log("callback_getProductsInfo 7 " + pCode);
				if(productList.ContainsKey(pCode)){

					Dictionary<string, object> product;

					ProductInfo productInfo = new ProductInfo();
					product = productList[pCode] as Dictionary<string, object>;

					if(product.ContainsKey("currency")){
						productInfo.currency = product["currency"] as string;
					}

					if(product.ContainsKey("displayPrice")){
						productInfo.displayPrice = product["displayPrice"] as string;
					}
					
					// price is cast to string before double.Parse, so the reply has to carry it as
					// text; for example "120" becomes 120.0.
					if(product.ContainsKey("price")){
						string price = product["price"] as string;
						productInfo.price = double.Parse(price);
					}
					
					if(product.ContainsKey("location")){
						productInfo.location = product["location"] as string;
					}

					if(product.ContainsKey("productId")){
						productInfo.productId = product["productId"] as string;
					}
						

					Debug.Log("callback_getProductsInfo " + pCode + " display " + productInfo.displayPrice);
					// The Clear at the top is what lets this method run more than once without
					// duplicate keys.
					productInfoDic.Add(pCode, productInfo);
				}
			}
		}
		Debug.Log("NextStep callback_getProductsInfo");
		LoginManager.instance.NextStep();
	}
		
	/// <summary>
	/// Only logs the reply. The ruby refresh after a purchase happens in onInAppBillingResult.
	/// </summary>
	public void callback_doInAppPurchase(string aParam){
		Debug.Log("callback_doInAppPurchase!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);

		LGUnityResponseModel responseModel = getResponseModel(aParam);
		if(responseModel.status == 0){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);
			Debug.Log("responseModel.RstMsg :" + responseModel.RstMsg.ToString());
		}
	}

	/// <summary>
	/// Shared handler for requests whose reply needs no action; on success it logs the service id
	/// and RstMsg.
	/// </summary>
	private void callback(string aParam){
		Debug.Log("callback!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);


		LGUnityResponseModel responseModel = getResponseModel(aParam);

		if(responseModel.status == 0){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);
			Debug.Log("responseModel.RstMsg :" + responseModel.RstMsg.ToString());
		}
	}

	/// <summary>
	/// On success, stores countryCode and languageCode from RstMsg. RegisterListener and NextStep
	/// also run on failure, so startup continues without those codes.
	/// </summary>
	private void callback_init(string aParam){
		Debug.Log("callback_init !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);

		LGUnityResponseModel responseModel = getResponseModel(aParam);
		if(responseModel.status == 0){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);

			// Both keys are read with the indexer, so a successful reply has to contain them.
			Dictionary<string, object> Ret = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(responseModel.RstMsg.ToString());
			countryCode = Ret["countryCode"] as string;
			languageCode = Ret["languageCode"] as string;
				
		}

		RegisterListener();
		Debug.Log("NextStep callback_init");
		LoginManager.instance.NextStep();
	}

	private void _init_nextStep(){
		LoginManager.instance.NextStep();
	}
		
	/// <summary>
	/// Logs only; nothing here advances LoginManager.
	/// </summary>
	private void callback_login(string aParam){
		Debug.Log("callback_login !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);
		LGUnityResponseModel responseModel = getResponseModel(aParam);
		if(responseModel.status == 0){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);
			Debug.Log("responseModel.RstMsg :" + responseModel.RstMsg.ToString());
		}
	}

	private void callback_logout(string aParam){
		Debug.Log("callback_logout !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);
		LGUnityResponseModel responseModel = getResponseModel(aParam);
		if(responseModel.status == 0){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);
			Dictionary<string, object> Ret = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(responseModel.RstMsg.ToString());
		}
	}

	/// <summary>
	/// The list can sit under userList or under contacts. If neither key is present, friends stays
	/// null and the coroutine only triggers the server update. NextStep runs at once, before the
	/// coroutine has filled nonAppFriends.
	/// </summary>
	private void callback_getMyFriends(string aParam){
		Debug.Log("callback_getMyFriends !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);
		LGUnityResponseModel responseModel = getResponseModel(aParam);

		if(responseModel.status == 0 && !string.IsNullOrEmpty(responseModel.RstMsg.ToString())){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);
			Dictionary<string, object> friendResult = Json.Deserialize(responseModel.RstMsg.ToString()) as Dictionary<string, object>;
			List<object> friends = null;
			if(friendResult.ContainsKey("userList")){
				friends = friendResult["userList"] as List<object>;
			}else if(friendResult.ContainsKey("contacts")){
				friends = friendResult["contacts"] as List<object>;
			}

			// When the reply fails or RstMsg is empty, the coroutine never starts, so
			// UpdateNoneAppFriendList is not called.
			StartCoroutine(_callback_getMyFriends(friends));
		}

		Debug.Log("NextStep callback_getMyFriends");
		LoginManager.instance.NextStep();
	}

	/// <summary>
	/// Adds each entry whose mid is not yet in appFriends to nonAppFriends, yielding to the end of
	/// the frame after every 50th index past 0. Example: 120 friends yield after indices 50 and
	/// 100, so the work spans three frames. UpdateNoneAppFriendList runs once all entries are in.
	/// </summary>
	IEnumerator _callback_getMyFriends(List<object> userList){
		if(userList != null){
			int i = 0;
			while(i < userList.Count){
				Dictionary<string, object> userHashTable = userList[i] as Dictionary<string, object>;
				LineUserData lu = new LineUserData();
				if(userHashTable.ContainsKey("mid")){
					lu.mid = userHashTable["mid"] as string;
				}

				if(userHashTable.ContainsKey("displayName")){
					lu.nickName = userHashTable["displayName"] as string;
				}

				if(userHashTable.ContainsKey("pictureUrl")){
					lu.photo = userHashTable["pictureUrl"] as string;
				}

				// A mid left in nonAppFriends by an earlier fetch makes this Add throw unless
				// ClearData ran first.
				if(!appFriends.ContainsKey(lu.mid)) nonAppFriends.Add(lu.mid, lu);

				if(i != 0 && i % 50 == 0){
					yield return new WaitForEndOfFrame();
				}

				i++;
			}
		}

		LormevexServer.instance.UpdateNoneAppFriendList();
	}

	/// <summary>
	/// Fills appFriends in one synchronous pass, unlike the non-app list, so the filter in
	/// _callback_getMyFriends can rely on it once this callback has returned. NextStep runs on
	/// every outcome.
	/// </summary>
	public void callback_getMyGameFriends(string aParam){
		Debug.Log("callback_getMyGameFriends !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);
		LGUnityResponseModel responseModel = getResponseModel(aParam);

		Debug.Log("callback_getMyGameFriends 0");
		if(responseModel.status == 0 && !string.IsNullOrEmpty(responseModel.RstMsg.ToString())){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId + " " + responseModel.RstMsg.ToString());
		
			Dictionary<string, object> friendResult = Json.Deserialize(responseModel.RstMsg.ToString()) as Dictionary<string, object>;
			List<object> friends = null;
			if(friendResult.ContainsKey("userList")){
				friends = friendResult["userList"] as List<object>;
			}else if(friendResult.ContainsKey("contacts")){
				friends = friendResult["contacts"] as List<object>;
			}

			if(friends != null){
				Debug.Log("callback_getMyGameFriends 1 " + friends.Count);
				for(int j = 0; j < friends.Count; j++){
					Dictionary<string, object> userHashTable = friends[j] as Dictionary<string, object>;
					LineUserData lu = new LineUserData();
					Debug.Log("callback_getMyGameFriends 2 ");
					if(userHashTable.ContainsKey("mid")){
						lu.mid = userHashTable["mid"] as string;
					}

					if(userHashTable.ContainsKey("displayName")){
						lu.nickName = userHashTable["displayName"] as string;
					}

					if(userHashTable.ContainsKey("pictureUrl")){
						lu.photo = userHashTable["pictureUrl"] as string;
					}

					Debug.Log("callback_getMyGameFriends 5 " + lu.mid + " " + lu.nickName + " " + lu.photo);

					// Entries are added by mid with Add, so a mid repeated within this reply, or
					// left from an earlier reply that ClearData did not clear, throws.
					appFriends.Add(lu.mid, lu);
				}
			}
		}

		Debug.Log("NextStep callback_getMyGameFriends");
		LoginManager.instance.NextStep();
	}
		
	/// <summary>
	/// Only logs the reply. The delegates were assigned on the behavior before the request was
	/// sent.
	/// </summary>
	private void callback_registerListener(string aParam){
		Debug.Log("callback_registerListener !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);
		LGUnityResponseModel responseModel = getResponseModel(aParam);
		if(responseModel.status == 0){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);

			Debug.Log("responseModel.RstMsg :" + responseModel.RstMsg.ToString());
		}
	}

	/// <summary>
	/// Logs the sendMessage reply; no retry or UI change follows.
	/// </summary>
	private void callback_sendLineMessage(string aParam){
		Debug.Log("callback_sendLineMessage !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! :" + aParam);
		LGUnityResponseModel responseModel = getResponseModel(aParam);

		if(responseModel.status == 0){
			Debug.Log("Success!! serviceId:" + responseModel.serviceId);
			Debug.Log("responseModel.RstMsg :" + responseModel.RstMsg.ToString());
		}
	}

	/// <summary>
	/// Launch listener. A non-zero status means failure: guest users are left alone, while other
	/// users are logged out and, if a msg is given, shown it in a popup whose button restarts the
	/// app. On success, any command other than 100 restarts with yes. Command 100 carries launch
	/// data that fills the tokens, addresses, app info and localUser, then advances LoginManager.
	/// </summary>
	public void onGameStart(string aParam){
		Debug.Log("callback onGameStart :"+aParam);

		LGUnityResponseModel resultModel = getResponseModel(aParam);
		if(resultModel.status != 0){
			Debug.Log("onGameStart!! serviceId:" + resultModel.serviceId + " status "+resultModel.status);

			Dictionary<string, object> resultParam = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(resultModel.RstMsg.ToString());

			string msg = string.Empty;
			if(resultParam != null){
				if(resultParam.ContainsKey("msg")){
					msg = resultParam["msg"] as string;
				}
			}

			if(GameData.guestLogin){//09/21
				Debug.Log("onGameStart guestLogin " + GameData.guestLogin + " return ");
				return;
			}

			// Logout runs before the popup opens. Without a msg, no popup appears and nothing
			// restarts here.
			instance.Logout();

			if(!string.IsNullOrEmpty(msg)){
				PopupManager.instance.OpenPopup("Normal", "OK", "", msg, (string obj) => {
					SceneManager.instance.OnRestartApplication(obj);
				});
			}
		
		}else if(resultModel.status == 0){//success
			Debug.Log("Success!! serviceId:" + resultModel.serviceId);
			Debug.Log("responseModel.RstMsg :" + resultModel.RstMsg.ToString());
			if(resultModel.command != 100){
				SceneManager.instance.OnRestartApplication("yes");
			}else if(resultModel.command == 100){
	
				Dictionary<string, object> launchMsg = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(resultModel.RstMsg.ToString());


				if(launchMsg.ContainsKey("authType")){
					authType = launchMsg["authType"] as string;
				}

				if(launchMsg.ContainsKey("verifyToken")){
					verifyToken = launchMsg["verifyToken"] as string;
				}

				if(launchMsg.ContainsKey("accessToken")){
					accessToken = launchMsg["accessToken"] as string;
				}

					Debug.Log("GAMESERVER_ADDRESS 1");

				Dictionary<string, object> serverAddress = null;
				// Launch data comes in two layouts: serverAddress with upper-case keys and
				// serverInfoModel with camelCase keys. Only the first sets PUSH_SERVER_ADDRESS and
				// LGPROXYSERVER_ADDRESS, and only the second sets TERMS_ADDRESS. If both are
				// present, serverAddress wins.
				if(launchMsg.ContainsKey("serverAddress")){
					Debug.Log("GAMESERVER_ADDRESS serverAddress aos");
					serverAddress = launchMsg["serverAddress"] as Dictionary<string, object>;
					if(serverAddress.ContainsKey("PUSH_SERVER_ADDRESS")){
						PUSH_SERVER_ADDRESS = serverAddress["PUSH_SERVER_ADDRESS"] as string;
					}

					if(serverAddress.ContainsKey("CDNSERVER_ADDRESS")){
						CDNSERVER_ADDRESS = serverAddress["CDNSERVER_ADDRESS"] as string;
					}

					if(serverAddress.ContainsKey("SCCSERVER_ADDRESS")){
						SCCSERVER_ADDRESS = serverAddress["SCCSERVER_ADDRESS"] as string;
					}

					if(serverAddress.ContainsKey("LGPROXYSERVER_ADDRESS")){
						LGPROXYSERVER_ADDRESS = serverAddress["LGPROXYSERVER_ADDRESS"] as string;
					}

					if(serverAddress.ContainsKey("GUESTAUTHSERVER_ADDRESS")){
						GUESTAUTHSERVER_ADDRESS = serverAddress["GUESTAUTHSERVER_ADDRESS"] as string;
					}

					if(serverAddress.ContainsKey("BILLINGWSERVER_ADDRESS")){
						BILLINGWSERVER_ADDRESS = serverAddress["BILLINGWSERVER_ADDRESS"] as string;
					}

					if(serverAddress.ContainsKey("GAMESERVER_ADDRESS")){
						GAMESERVER_ADDRESS = serverAddress["GAMESERVER_ADDRESS"] as string;
					}
				}else if(launchMsg.ContainsKey("serverInfoModel")){
					Debug.Log("GAMESERVER_ADDRESS serverInfoModel ios");
					serverAddress = launchMsg["serverInfoModel"] as Dictionary<string, object>;
					      	Debug.Log("GAMESERVER_ADDRESS 2");
					if(serverAddress.ContainsKey("cdnServer")){
						CDNSERVER_ADDRESS = serverAddress["cdnServer"] as string;
					}

					if(serverAddress.ContainsKey("guestAuthServer")){
						GUESTAUTHSERVER_ADDRESS = serverAddress["guestAuthServer"] as string;
					}

					if(serverAddress.ContainsKey("termsUrl")){
						TERMS_ADDRESS = serverAddress["termsUrl"] as string;
					}

					if(serverAddress.ContainsKey("gameServerIP")){
						GAMESERVER_ADDRESS = serverAddress["gameServerIP"] as string;
					}

					if(serverAddress.ContainsKey("billingGWServer")){
						BILLINGWSERVER_ADDRESS = serverAddress["billingGWServer"] as string;
					}

					if(serverAddress.ContainsKey("sccServer")){
						SCCSERVER_ADDRESS = serverAddress["sccServer"] as string;
					}


					Debug.Log("GAMESERVER_ADDRESS 3");
				}

				// appInfo and profile likewise fall back from the plain key to the Model-suffixed
				// key.
				Dictionary<string, object> appInfo = null;
				if(launchMsg.ContainsKey("appInfo")){
					appInfo = launchMsg["appInfo"] as Dictionary<string, object>;
				}else if(launchMsg.ContainsKey("appInfoModel")){
					appInfo = launchMsg["appInfoModel"] as Dictionary<string, object>;
				}

				if(appInfo != null){
					if(appInfo.ContainsKey("appVersion")){
						appVersion = appInfo["appVersion"] as string;
					}

					if(appInfo.ContainsKey("marketBrowserLink")){
						marketBrowserLink = appInfo["marketBrowserLink"] as string;
					}

					if(appInfo.ContainsKey("marketAppLink")){
						marketAppLink = appInfo["marketAppLink"] as string;
					}
				}

				if(launchMsg.ContainsKey("loginType")){
					loginType = System.Convert.ToInt32(launchMsg["loginType"]);
				}

				//自身のプロファイル情報を取得
				Dictionary<string, object> profile = null;
				if(launchMsg.ContainsKey("profile")){
					profile = launchMsg["profile"] as Dictionary<string, object>;
				}else if(launchMsg.ContainsKey("profileModel")){
					profile = launchMsg["profileModel"] as Dictionary<string, object>;
				}

				if(profile != null){
					// mid is required in the profile, because it is read with the indexer;
					// displayName and pictureUrl are optional.
					localUser.mid = profile["mid"] as string;
					if(profile.ContainsKey("displayName")){
						localUser.nickName = profile["displayName"] as string;
					}

					if(profile.ContainsKey("pictureUrl")){
						localUser.photo = profile["pictureUrl"] as string;
					}
				}

				Debug.Log("onGameStart_appVersion " + appVersion);
				Debug.Log("onGameStart_loginType " + loginType);


				Debug.Log("GAMESERVER_ADDRESS " + GAMESERVER_ADDRESS);

				// The auth URL is replaced only when an address arrived, so an empty value keeps
				// LormevexServer's existing authURL.
				if(!string.IsNullOrEmpty(GAMESERVER_ADDRESS)) LormevexServer.instance.authURL = GAMESERVER_ADDRESS;

				// Only this success path with command 100 reaches NextStep. Every other outcome of
				// onGameStart either leaves the login chain waiting or restarts the app.
				Debug.Log("NextStep onGameStart GAMESERVER_ADDRESS " + LormevexServer.instance.authURL);
			LoginManager.instance.NextStep();
			}
		}
	}
		
	/// <summary>
	/// Takes the same command-100 launch data as onGameStart but with flat keys. Addresses are read
	/// from the top level, GAMESERVER_ADDRESS and TERMS_ADDRESS are not read, and only the appInfo
	/// key is tried. Failures and other commands are ignored, and LormevexServer's authURL is left
	/// alone.
	/// </summary>
	public void onGamePause(string aParam){
		Debug.Log("callback onGameStart :"+aParam);

		LGUnityResponseModel resultModel = getResponseModel(aParam);
		if(resultModel.status == 0){
			Debug.Log("Success!! serviceId:" + resultModel.serviceId);
			Debug.Log("responseModel.RstMsg :" + resultModel.RstMsg.ToString());

			if(resultModel.command == 100){
				
				Dictionary<string, object> launchMsg = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(resultModel.RstMsg.ToString());


				if(launchMsg.ContainsKey("authType")){
					authType = launchMsg["authType"] as string;
				}

				if(launchMsg.ContainsKey("verifyToken")){
					verifyToken = launchMsg["verifyToken"] as string;
				}

				if(launchMsg.ContainsKey("accessToken")){
					accessToken = launchMsg["accessToken"] as string;
				}

				if(launchMsg.ContainsKey("PUSH_SERVER_ADDRESS")){
					PUSH_SERVER_ADDRESS = launchMsg["PUSH_SERVER_ADDRESS"] as string;
				}

				if(launchMsg.ContainsKey("CDNSERVER_ADDRESS")){
					CDNSERVER_ADDRESS = launchMsg["CDNSERVER_ADDRESS"] as string;
				}

				if(launchMsg.ContainsKey("SCCSERVER_ADDRESS")){
					SCCSERVER_ADDRESS = launchMsg["SCCSERVER_ADDRESS"] as string;
				}

				if(launchMsg.ContainsKey("LGPROXYSERVER_ADDRESS")){
					LGPROXYSERVER_ADDRESS = launchMsg["LGPROXYSERVER_ADDRESS"] as string;
				}

				if(launchMsg.ContainsKey("GUESTAUTHSERVER_ADDRESS")){
					GUESTAUTHSERVER_ADDRESS = launchMsg["GUESTAUTHSERVER_ADDRESS"] as string;
				}

				if(launchMsg.ContainsKey("BILLINGWSERVER_ADDRESS")){
					BILLINGWSERVER_ADDRESS = launchMsg["BILLINGWSERVER_ADDRESS"] as string;
				}

				if(launchMsg.ContainsKey("appInfo")){
					Dictionary<string, object> appInfo = launchMsg["appInfo"] as Dictionary<string, object>;
					if(appInfo.ContainsKey("appVersion")){
						appVersion = appInfo["appVersion"] as string;
					}

					if(appInfo.ContainsKey("marketBrowserLink")){
						marketBrowserLink = appInfo["marketBrowserLink"] as string;
					}

					if(appInfo.ContainsKey("marketAppLink")){
						marketAppLink = appInfo["marketAppLink"] as string;
					}
				}

				if(launchMsg.ContainsKey("loginType")){
					loginType = System.Convert.ToInt32(launchMsg["loginType"]);
				}


				//自身のプロファイル情報を取得
				Dictionary<string, object> profile = null;
				if(launchMsg.ContainsKey("profile")){
					profile = launchMsg["profile"] as Dictionary<string, object>;
				}else if(launchMsg.ContainsKey("profileModel")){
					profile = launchMsg["profileModel"] as Dictionary<string, object>;
				}

				if(profile != null){
					localUser.mid = profile["mid"] as string;
					if(profile.ContainsKey("displayName")){
						localUser.nickName = profile["displayName"] as string;
					}

					if(profile.ContainsKey("pictureUrl")){
						localUser.photo = profile["pictureUrl"] as string;
					}
				}

				Debug.Log("onGameStart_appVersion " + appVersion);
				Debug.Log("onGameStart_loginType " + loginType);

				Debug.Log("NextStep onGameStart");
				LoginManager.instance.NextStep();
			}
		}
	}

	/// <summary>
	/// Logs only.
	/// </summary>
	public void onGameResume(string aParam){
		Debug.Log("callback onGameResume :" + aParam);
	}
	
	/// <summary>
	/// Reacts to a restart notice using msg and code from RstMsg. Guest users return without any
	/// action. Certain msg texts and codes restart straight away. Code 131200 shows text 1070038 in
	/// a popup only when status is 1. Any other non-empty msg is shown in a popup that restarts on
	/// close, and an empty msg restarts directly.
	/// </summary>
	public void onGameRestart(string aParam){

		Debug.Log("callback onGameRestart :"+aParam);
		LGUnityResponseModel resultModel = getResponseModel(aParam);

		Dictionary<string, object> resultParam = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(resultModel.RstMsg.ToString());

		string msg = string.Empty;
		string code = string.Empty;
		int resultModelStatus = resultModel.status;
		if(resultParam != null){
			if(resultParam.ContainsKey("msg")){
				msg = resultParam["msg"] as string;
			}

			if(resultParam.ContainsKey("code")){
				code = resultParam["code"] as string;
			}
		}

		if(GameData.guestLogin){//09/21
			Debug.Log("onGameRestart guestLogin " + GameData.guestLogin + " " + msg);
			return;
		}

		if(!string.IsNullOrEmpty(msg)){
			// msg is compared verbatim, with the plus signs it arrives with; the third text is
			// matched as a prefix.
			if( (msg == "App+is+disallowed") || (msg == "User+is+cancelled") || (msg.StartsWith("The operation couldn"))){
				SceneManager.instance.OnRestartApplication("yes");

			}else if(code == "131200"){
				// OnRestartApplication itself is passed as the popup's handler, so the popup's
				// button result goes straight to it.
				if(resultModelStatus == 1)
					PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, TextDatas.GetText(1070038),  SceneManager.instance.OnRestartApplication);
				else
					SceneManager.instance.OnRestartApplication("yes");
			}else if(code == "131168"){
				Debug.Log("onGameRestart 10");
					SceneManager.instance.OnRestartApplication("yes");
			}else if(code == "131584"){
				SceneManager.instance.OnRestartApplication("yes");
			}else{
				PopupManager.instance.OpenPopup("Normal", "OK", string.Empty, msg, (string obj) => {
					SceneManager.instance.OnRestartApplication(obj);
				});
			}
		}else{
			SceneManager.instance.OnRestartApplication("yes");
		}
	}

	/// <summary>
	/// Any exit notice restarts the app, guest or not.
	/// </summary>
	public void onGameExit(string aParam){
		Debug.Log("callback onGameExit :"+aParam);
		SceneManager.instance.OnRestartApplication("yes");
	}

	public void onNoticeResult(string aParam){
		Debug.Log("callback onNoticeResult :" + aParam);
	}

	/// <summary>
	/// Hides the loading indicator and asks LormevexServer to refresh rubies on every billing
	/// result, without reading it, so success and failure are handled alike.
	/// </summary>
	public void onInAppBillingResult(string aParam){
		Debug.Log("callback onInAppBillingResult :" + aParam);

		UIMgr.instance.HideLoadingProgress();

		LormevexServer.instance.SendRefreshRuby();
	}

	/// <summary>
	/// Only getUserDefaultInfo and getAggregatedInfo replies update verifyToken; the direct cast
	/// expects RstMsg to hold verifyToken as a string.
	/// </summary>
	public void reverseCallbackFromCore(string aParam){
		Debug.Log("callback reverseCallbackFromCore :" + aParam);

		LGUnityResponseModel resultModel = getResponseModel(aParam);
		if(resultModel.status == 0){
			Debug.Log("Success!! serviceId:" + resultModel.serviceId);
			Debug.Log("responseModel.RstMsg :" + resultModel.RstMsg.ToString());
			if(resultModel.serviceId == "getUserDefaultInfo" || resultModel.serviceId == "getAggregatedInfo"){
				verifyToken = (string)resultModel.RstMsg["verifyToken"];
				Debug.Log("mVerifyToken updated");
			}
		}

	}

	/// <summary>
	/// Assigns each lifecycle delegate with =, so calling this again replaces the handlers instead
	/// of stacking them. The delegates are in place before the addListener request is sent.
	/// </summary>
	private void RegisterListener(){

		behavior.onGameStart = delegate(string obj) {
			onGameStart(obj);
		};

		behavior.onGamePause = delegate(string obj) {
			onGamePause(obj);
		};

		behavior.onGameResume = delegate(string obj) {
			onGameResume(obj);
		};

		behavior.onGameRestart = delegate(string obj) {
			onGameRestart(obj);
		};

		behavior.onGameExit = delegate(string obj) {
			onGameExit(obj);
		};

		behavior.onNoticeResult = delegate(string obj) {
			onNoticeResult(obj);
		};

		behavior.onInAppBillingResult = delegate(string obj) {
			onInAppBillingResult(obj);
		};

		behavior.reverseCallbackFromCore = delegate(string obj) {
			reverseCallbackFromCore(obj);
		};

		LGUnityRequestDataModel dataModel = new LGUnityRequestDataModel();
		dataModel.serviceId = "addListener";
		dataModel.transactionId = random.Next (0, 100000000).ToString () ;

		behavior.callNative((string aParam2) => {
			callback_registerListener(aParam2);
		}, dataModel);
	}

	public void goMarket(){
		string URL = "";
		Application.OpenURL(URL);
	}

	public void goReview(){
		string URL = "";
		Application.OpenURL(URL);	
	}

	/// <summary>
	/// Makes the json string.
	/// </summary>
	/// <returns>The json string.</returns>
	/// <param name="param">Parameter.</param>
	private string makeJsonString(Dictionary<string, object> param){
		// Writes one JSON object with a property for each dictionary entry, in the dictionary's
		// enumeration order; an empty dictionary gives an empty object. Values that are already
		// JSON text, such as msg in SendLineMessage, go through the writer like any other value.
		StringBuilder jsonWriter = new StringBuilder();
		UnityJson.JsonWriter jsonStr = new UnityJson.JsonWriter(jsonWriter);

		jsonStr.WriteObjectStart();
		foreach(KeyValuePair<string, object> kvp in param){
			jsonStr.WritePropertyName(kvp.Key);
			jsonStr.Write(kvp.Value);
		}
		jsonStr.WriteObjectEnd();
		return jsonWriter.ToString();
	}

	/// <summary>
	/// Gets the response model.
	/// </summary>
	/// <returns>The response model.</returns>
	/// <param name="aParam">A parameter.</param>
	private LGUnityResponseModel getResponseModel(string aParam){
		// Reads the reply envelope: status, command, transactionId, serviceId and the RstMsg node.
		// Callers treat status 0 as success. command goes through Convert.ToInt16 before being
		// widened, so it must fit in -32768..32767, or the conversion throws OverflowException.
		LGUnityJSONUtil jsonUtil 	= new LGUnityJSONUtil ();
		jsonUtil.jsonString 	= aParam;
		jsonUtil.makeReader();
		LGUnityResponseModel responseModel = new LGUnityResponseModel();
		responseModel.status 	= System.Convert.ToInt32 (jsonUtil.GetVal ("status"));
		responseModel.command = (int)System.Convert.ToInt16 (jsonUtil.GetVal ("command"));
		responseModel.transactionId 	= jsonUtil.GetVal ("transactionId");
		responseModel.serviceId 		= jsonUtil.GetVal ("serviceId");
		responseModel.RstMsg 			= jsonUtil.GetValJsonNode ("RstMsg");

		Debug.Log("status:" + responseModel.status);
		Debug.Log("command:" + responseModel.command);
		Debug.Log("transactionId:" + responseModel.transactionId);
		Debug.Log("serviceId:" + responseModel.serviceId);
		Debug.Log("RstMsg:" + responseModel.RstMsg.ToString());

		if(responseModel.RstMsg != null && !responseModel.RstMsg.Equals(string.Empty))
		{Debug.Log("RstMsg:" + (string)responseModel.RstMsg);}

		return responseModel;
	}
}
