/*
 * Drives the lobby panel. Awake subscribes each bottom button to a handler that opens a panel
 * through UIMgr, and every handler returns early unless this view is on top. The mail badge is
 * refreshed each time the panel is enabled and whenever "UpdateMailCount" is broadcast. Escape
 * opens a quit confirmation only when nothing is loading and this is the only view on the stack.
 * Two static helpers convert strings to and from Base64 DES ciphertext.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

// StageSelect 패널 뷰 스크립트
public class UIPnlStageSelect : UIPnlView
{
	private static int stageNum = 1;        // 스테이지 번호

	private Transform _bottomsButtonsTrans; // 하단중앙부분 버튼
	public GameObject btnMenu;              // 메뉴 버튼
	public GameObject btnMessage;           // 우편메시지 버튼
	public GameObject btnSendHeart;         // 하트보내기 버튼
	public GameObject btnAddFriend;         // 친구추가 버튼
	public GameObject btnShop;              // 상점 버튼
	public GameObject btnGacha;             // 가챠 버튼
	public GameObject btnCloseStageFriend;  // 하단우측 친구목록 닫기 버튼
	
	public UILabel lblMessageCount;         // 라벨 우편 갯수
	public UILabel lblHeartCount;           // 라벨 하트 갯수
	public UILabel lblGoldCount;            // 라벨 골드 갯수
	public UILabel lblRubyCount;            // 라벨 루비 갯수

	private PlayerInfo _playerInfo;         // 내정보

	/// <summary>
	/// Set when the quit popup opens and cleared in its callback.
	/// </summary>
	private bool _inputbackKey;             // backkey 두번 입력예방 flag

	public GameObject mainCam;
	public GameObject retObj;

    AssetFileLoader assetLoader = new AssetFileLoader();
	// =================================================

	// 초기화
	protected override void Awake()
	{
		base.Awake();

		InitButtons();
		InitLabels();
	}

	// 시작
	void Start()
	{
		Messenger.AddListener("UpdateMailCount", SetMessageNumber);

		// Starts the lobby music once, when the panel first runs Start.
		SoundManager.instance.PlayBGM(Bgm.loby);
	}

	// 버튼 초기화
	void InitButtons()
	{
		UIEventListener.Get(btnMenu).onClick -= OnClickMenu;
		UIEventListener.Get(btnMenu).onClick += OnClickMenu;

		UIEventListener.Get(btnSendHeart).onClick -= OnClickSendHeart;
		UIEventListener.Get(btnSendHeart).onClick += OnClickSendHeart;

		UIEventListener.Get(btnAddFriend).onClick -= OnClickAddFriend;
		UIEventListener.Get(btnAddFriend).onClick += OnClickAddFriend;

		UIEventListener.Get(btnShop).onClick -= OnClickShop;
		UIEventListener.Get(btnShop).onClick += OnClickShop;

		UIEventListener.Get(btnGacha).onClick -= OnClickGacha;
		UIEventListener.Get(btnGacha).onClick += OnClickGacha;

		UIEventListener.Get(btnMessage).onClick -= OnClickMessage;
		UIEventListener.Get(btnMessage).onClick += OnClickMessage;

		UIEventListener.Get(btnCloseStageFriend).onClick -= OnClickCloseStageFriend;
		UIEventListener.Get(btnCloseStageFriend).onClick += OnClickCloseStageFriend;
	}

	// 라벨 초기화
	void InitLabels()
	{

	}

	// 활성화
	private void OnEnable()
	{
		// Re-read on every enable.
		_playerInfo = PlayerInfo.instance;

		SetMessageNumber();
	}

	// 보여주기
	public override void Show(string dataStr, Dictionary<string, string> options)
	{
		base.Show(dataStr, options);

	}

	// 숨기기
	public override void Hide()
	{
		base.Hide();
	}

	// 업데이트
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// A stack count of 1 means no other panel is open over the lobby, so Escape inside
			// sub-panels does not reach this popup.
			if (!UIMgr.instance.IsLoadingProgress() && UIMgr.instance.GetViewStackCount() == 1)
			{
				PopupManager.instance.OpenPopupNow("Normal", "YesNo", string.Empty, TextDatas.GetBackbuttonText(), string.Empty, _onGameQuit);

				_inputbackKey = true;
			}
		}
	}

	private void _onGameQuit(string btnResult)
	{
		// Only the "yes" result quits. Any other result just closes the popup and clears the flag.
		if (btnResult == "yes")
		{
			Application.Quit();
		}

		_inputbackKey = false;
	}

	
	// 우편 갯수 설정
	void SetMessageNumber()
	{
		int mailNumber = GameData.messagesCount;

		// The badge (the label's parent) is hidden first, so a count of zero or less leaves it
		// off.
		lblMessageCount.transform.parent.gameObject.SetActive(false);

		if (mailNumber <= 0)
			return;

		lblMessageCount.transform.parent.gameObject.SetActive(true);

		// For example, 100 shows "99+", 99 shows "99", and 0 shows no badge.
		if (mailNumber >= 100)
		{
			lblMessageCount.text = "99+";
		}
		else
		{
			lblMessageCount.text = mailNumber.ToString();
		}
	}

	// 타이틀 짏
	void OnBackTitle(GameObject go)
	{
		if (!uiMgr.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		SceneManager.instance.ChangeState(SCENE_STATE.TITLE);
	}

	// 메뉴 클릭시
	void OnClickMenu(GameObject go)
	{
		if (!UIMgr.instance.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		UIMgr.instance.ShowPanel(UI_VIEW.SETTING);
	}

	// 우편 클릭시
	void OnClickMessage(GameObject go)
	{
		if (!UIMgr.instance.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		UIMgr.instance.ShowPanel(UI_VIEW.MESSAGE);
	}

	void OnClickAddFriend(GameObject go)
	{
		if (!UIMgr.instance.IsTopView(viewType))
			return;

		// Guests are sent to the login flow instead, and no click sound is played.
		if (GameData.guestLogin)
		{
			LineManager.instance.LeadLineLogin();
			return;
		}

		SoundManager.instance.Play(Sound.btn_click);
		UIMgr.instance.ShowPanel(UI_VIEW.FRIEND);

	}

	// 스테이지 친구 닫기 클릭시
	void OnClickCloseStageFriend(GameObject go)
	{
		if (!UIMgr.instance.IsTopView(viewType))
			return;

		StageManager.instacne.CloseStageFriend();
	}

	// 테스트
	void testComplete(string name, GameObject go)
	{
		Debug.Log("test Complete " + name);


		// Activating the source first means the clone is created active. The clone is then
		// parented under mainCam.
		go.SetActive(true);
		GameObject obj = Instantiate(go) as GameObject;
		obj.transform.parent = mainCam.transform;

	}

	// 하트 클릭시
	void OnClickSendHeart(GameObject go)
	{
		if (!UIMgr.instance.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);


		if (GameData.guestLogin)
		{
			LineManager.instance.LeadLineLogin();
			return;
		}


		// The mail type is set before ShowPanel opens the heart panel.
		UIMgr.instance.requestMailType = "SentLife";
		UIMgr.instance.ShowPanel(UI_VIEW.HEART);
	}

	// 상점 클릭시
	void OnClickShop(GameObject go)
	{
		if (!UIMgr.instance.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		UIMgr.instance.ShowPanel(UI_VIEW.SHOP);
		// The explicit cast throws InvalidCastException if the SHOP view is not a UIPnlShop. The
		// item tab is selected after the panel is shown.
		UIPnlShop temp = (UIPnlShop)UIMgr.instance.GetpnlView(UI_VIEW.SHOP);
		temp.tabItem.value = true;
	}

	// 가챠 클릭시
	void OnClickGacha(GameObject go)
	{
		if (!UIMgr.instance.IsTopView(viewType))
			return;

		SoundManager.instance.Play(Sound.btn_click);
		UIMgr.instance.ShowPanel(UI_VIEW.GACHA_MAIN);
	}

	// ======================================================
	// 암호화 함수
	static public string SetString(string _key, string _value, byte[] _secret)
	{
		MD5 md5 = MD5.Create();
		byte[] inputBytes = Encoding.UTF8.GetBytes(_key);
		byte[] hash = md5.ComputeHash(inputBytes);

		string key = Encoding.UTF8.GetString(hash);

		string secretKey = "SECRET_K";
		byte[] secret = Encoding.UTF8.GetBytes(secretKey);
		_secret = secret;

		byte[] vector = Encoding.UTF8.GetBytes("IV_VALUE");
		byte[] encrypted;

		byte[] toEncryptArray = Encoding.UTF8.GetBytes(_value);
		// DES needs an 8-byte key. No Padding is set, so the provider's default PKCS7 applies,
		// which matches the padding GetString sets explicitly.
		DES des = new DESCryptoServiceProvider();

		des.Key = _secret;
		des.IV = vector;
		des.Mode = CipherMode.ECB;

		ICryptoTransform bEncryptor = des.CreateEncryptor();
		// Pads and encrypts the whole input in one call. An empty value still produces one padded
		// 8-byte block.
		encrypted = bEncryptor.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

		string encryptedString = System.Convert.ToBase64String(encrypted);
		return encryptedString;
	}

	// 복호화 함수
	// 서버에서 받은 암호화 문자열을 복호화 하여 정상적인 문자열로 변환한다.
	static public string GetString(string _key, byte[] _secret, string encryptedString)
	{
		string secretKey = "SECRET_K";
		byte[] secret = Encoding.UTF8.GetBytes(secretKey);
		_secret = secret;

		byte[] vector = Encoding.UTF8.GetBytes("IV_VALUE");
		string getData = encryptedString;

		// Input that is not valid Base64 throws FormatException here. Ciphertext made with a
		// different key or padding throws CryptographicException at TransformFinalBlock.
		byte[] toEncryptArray = System.Convert.FromBase64String(getData);
		DES des = new DESCryptoServiceProvider();

		des.Key = _secret;
		des.IV = vector;
		des.Padding = PaddingMode.PKCS7;
		des.Mode = CipherMode.ECB;

		ICryptoTransform desDecrypt = des.CreateDecryptor();

		byte[] encrypted = desDecrypt.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

		string decrypted = Encoding.UTF8.GetString(encrypted);

		// Logs the incoming Base64 text, not the decrypted result.
		Debug.Log("GetString  GetData: " + getData);

		return decrypted;
	}


	/// <summary>
	/// Decrypts a fixed Base64 string with GetString and logs the input and the output.
	/// </summary>
	void testEncryption()
	{
		string _key = "Sample User";

		MD5 md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(_key));

		string _secret = "SECRET_K";

		string encryptionData = "Encrypt_Example"
								+ "경우 과거 수십 년 동안 인구 및 가구가 지속적으로 증가하면서 비교적 빠른 경제성장과 가계의 소득증가가 이뤄졌고,"
								+ " 인구 증가와 가계 소득 증가에 기반한 주택수요가 지속적으로 창출됐다. 이 때문에 ‘집이나 땅을 "
								+ "사두면 언젠가는 오른다’는 50대 이상 부모세대의 경험칙이 사실상 가계재산 증식의 공식으로 "
								+ "자리잡았다. 하지만 2010년 대부터 국내에서는 세계에서 가장 급속도로 저출산 고령화가 진행되면서 부동산시장의 패러다임 "
								+ "변화가 불가피해질 것이다. 지금 국내 부동산시장은 이처럼 패러다임 전환기를 지나고 있는데도";


		string encryptionString = "tbLx5mmE32WAtbzllsPiDm4Cc4dPXbvE80wHDjv7ybIUvY3PTIIGq1TZiTaUAoX+"
								+ "t9J/D5nJoZmzuOjxfyXATDHwHpnXeqLgmbUd4eSc4MMsUhsUPBbqtHm3jLUEDtmD"
								+ "HIJ4RfLGNe6RIDx4oMltxumDRv24x3xJur4p1PCR3ry34gcvH0m0Sw==";

		Debug.Log("Encryption 1 : " + encryptionString);

		string mstring = GetString(_secret, hash, encryptionString);

		Debug.Log("Encryption 2 : " + mstring);
	}
}
