/*
 * Manages the characters on stage during a round. It builds them from prefabs and tracks which
 * ones are active or knocked down. It also runs the "want food" cycle, in which one active
 * character asks for a block color that must arrive within a turn limit. Update branches on the
 * GameMgr play state: in play it drives either the request cycle or the fever timer and handles
 * taps, and on over or win it moves every character to GameEnd. InitGame must run before
 * InitCharacters and StartBehaviours, because it fills the characters list they index.
 * _wantCharaNum indexes _activeCharacters, with -1 meaning no pending request, and the request,
 * fever and knock-down methods all share it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMgr : MonoBehaviour {

    private TutorialMgr _tutorialMgr;

    [HideInInspector]
    public Character feverCharacter;

	public UIWantBubble wantBubble;
    public UIFeverBubble feverBubble;
    public UISpeechBubble speechBubble;

    /// <summary>
    /// Counts seconds in fever mode (UpdateFever adds deltaTime each frame) and is reset to 0
    /// whenever a request or fever starts or ends.
    /// </summary>
    private float _timer;
	public bool IsFeverMode;
    public bool IsTutorialMode;
    /// <summary>
    /// Turns since the current request appeared. UpdatePlay fails the request once this reaches
    /// LevelData.character_max_turn.
    /// </summary>
    private int _eatTurn;
    /// <summary>
    /// Turns waited since the last request ended. A new request is only allowed once this reaches
    /// _intervalTurn.
    /// </summary>
    private int _waitTurn;
    /// <summary>
    /// Refreshed from LevelData by ClearTurn. InitValues sets it to 0, so the first request of a
    /// round needs no waiting turns.
    /// </summary>
    private int _intervalTurn;
    /// <summary>
    /// The last character whose request was eaten or failed. DecisionCharacters avoids picking it
    /// again when more than one character is active.
    /// </summary>
    private Character _prevWantFoodCharacter;

    public List<Character> characters = new List<Character>();
    /// <summary>
    /// Characters that can receive requests. AddKnockDownCharacter moves entries out of this list,
    /// and AllRevival and CheatCharaState put them back.
    /// </summary>
    private List<Character> _activeCharacters = new List<Character>();
    private List<Character> _knockDownCharacters = new List<Character>();

    public GameObject boxPrefab;
    private BoxAnimation _boxAnimation;

    public BLOCK_COLOR wantFood;

    /// <summary>
    /// True while a request is pending. EatFood, FailFood and IsEatFood do nothing or return false
    /// without it.
    /// </summary>
    public bool isWantFood;
    /// <summary>
    /// EatFood requires this to be true and IsEatFood requires it to be false, so no second
    /// matching block is accepted while one is in flight. It is only cleared in this class.
    /// </summary>
    public bool isFlyFood;

    public Paths paths;
    /// <summary>
    /// While false, UpdatePlay calls speechBubble.ShowBubble every frame in which no request is
    /// pending.
    /// </summary>
    public bool showSpeechBubble;

    public GameObject directionalLight;
    public GameObject fxLightBox;
    public GameObject feverObjects;
    private Camera _mainCam;

    /// <summary>
    /// Keyed by effect kind and filled once in Awake. Dictionary.Add throws if two loaded effects
    /// share a kind.
    /// </summary>
    public Dictionary<CharaEffectKind, GameObject> dicEffectPrefabs = new Dictionary<CharaEffectKind, GameObject>();

    private GameMgr _gm;
	/// <summary>
	/// Lazily reads the GameMgr singleton so the reference is filled again after OnDestroy sets it
	/// to null.
	/// </summary>
	private GameMgr gm{
		get{
			if(_gm == null){
				_gm = GameMgr.instance;
			}
			
			return _gm;
		}
	}

    /// <summary>
    /// -1 means no character currently wants food. Otherwise it is an index into _activeCharacters,
    /// not into characters.
    /// </summary>
    private int _wantCharaNum = -1;
    private int _stageNum = -1;

    public Transform testTarget;

    /// <summary>
    /// Registers this manager on the GameMgr singleton so other components reach it through
    /// GameMgr.instance.charaMgr. It then loads every CharacterEffect under the Resources path into
    /// dicEffectPrefabs.
    /// </summary>
    void Awake()
    {
        GameMgr.instance.charaMgr = this;
		_gm = GameMgr.instance;

		var charaEffects = Resources.LoadAll<CharacterEffect> ("Effect/Character/");
		for (var i = 0; i < charaEffects.Length; ++i) {
            dicEffectPrefabs.Add(charaEffects[i].kind, charaEffects[i].gameObject);
		}
	}

	// Use this for initialization
	void Start () {
        _timer = 0;
        // Cached for the tap raycast in UpdateInput.
        _mainCam = CameraMgr.instance.mainCam;
    }

    void OnDestroy()
    {
        _gm = null;
        characters.Clear();
        _activeCharacters.Clear();
        _knockDownCharacters.Clear();
    }

    /// <summary>
    /// The tutorial manager and stage number are cached first because CreateCharacters reads both.
    /// InitValues also hides any bubbles left over from a previous round.
    /// </summary>
    public void InitGame()
    {
        _tutorialMgr = TutorialMgr.instance;
        _stageNum = gm.stageNum;
        InitValues();
        CreateCharacters();
    }

    /// <summary>
    /// DestroyImmediate removes the old instances at once, so they are gone before the new ones are
    /// parented under this object. A tutorial stage builds its scripted roster, and any other stage
    /// builds one character per player slot.
    /// </summary>
    private void CreateCharacters()
    {
        var playInfo = PlayerInfo.instance;

        for (int i = 0; i < characters.Count; ++i)
        {
            if (characters[i] != null)
            {
                DestroyImmediate(characters[i].gameObject);
            }
        }

        characters.Clear();

        if (TutorialMgr.instance.IsTutorialCharacterStage(_stageNum))
        {
            var tutorialCharaCount = _tutorialMgr.ShowTutorialCharaCount(_stageNum);
            for (var i = 0; i < tutorialCharaCount; ++i)
            {
                var charaTypeId = _tutorialMgr.GetCharaTypeId(_stageNum, i);
                var costumeId = _tutorialMgr.GetCostumeId(_stageNum, i);
                var prefabName = CharacterDefine.PrefabName(charaTypeId, costumeId);

                var assetName = "Prefabs/Character/" + prefabName;

                GameObject obj = Util.CreateGameObject(this.gameObject, assetName, prefabName);
                Character character = obj.GetComponent<Character>();
                character.charaTypeId = charaTypeId;
                character.costumeId = costumeId;
                obj.SetActive(true);
                characters.Add(character);
            }
        }
        else
        {
            // Normal stages always use exactly four slots, 0 to 3, from PlayerInfo.
            for (int i = 0; i < 4; ++i)
            {
                CharaData charaData = playInfo.GetCharaSlotsData(i);
                var prefabName = CharacterDefine.PrefabName(charaData.charaTypeId, charaData.costumeId);

                var assetName = "Prefabs/Character/" + prefabName;

                GameObject obj = Util.CreateGameObject(this.gameObject, assetName, prefabName);
                Character character = obj.GetComponent<Character>();
                character.charaTypeId = charaData.charaTypeId;
                character.costumeId = charaData.costumeId;
                obj.SetActive(true);
                characters.Add(character);
            }
        }
        
    }

    /// <summary>
    /// Rebuilds the active list from the first N entries of characters, where N matches the count
    /// CreateCharacters used. The slot index i is passed on as each character's position, so
    /// characters must already hold at least N entries.
    /// </summary>
    public void InitCharacters()
    {
        _activeCharacters.Clear();

        if (TutorialMgr.instance.IsTutorialCharacterStage(_stageNum))
        {
            var tutorialCharaCount = _tutorialMgr.ShowTutorialCharaCount(_stageNum);
            for (int i = 0; i < tutorialCharaCount; ++i)
            {
                _activeCharacters.Add(characters[i]);
                characters[i].gameObject.SetActive(true);
                characters[i].InitCharacters(i);
            }
        }
        else
        {
            for (int i = 0; i < 4; ++i)
            {
                _activeCharacters.Add(characters[i]);
                characters[i].gameObject.SetActive(true);
                characters[i].InitCharacters(i);
            }
        }

        _knockDownCharacters.Clear();
    }

    public void StartBehaviours()
    {
        foreach (var chara in _activeCharacters)
        {
            chara.state = Character.State.PlayStart;
        }
    }

    public void GameEndBehaviours()
    {
        // Resets request state before the characters switch to GameEnd, so no request can start
        // during the end animations.
        InitValues();

        for (int i = 0; i < characters.Count; ++i)
        {
            if (characters[i] != null)
            {
                // Cleared so that IsCompleteEndAnimation stays false until each character sets
                // this flag again.
                characters[i].IsCompleteGameEnd = false;
                characters[i].state = Character.State.GameEnd;
            }
        }
    }

    public void AllCharacterTimerClear()
    {
        for (int i = 0; i < characters.Count; ++i)
        {
            if (characters[i] != null)
            {
                characters[i].ClearTimer();
            }
        }
    }

    /// <summary>
    /// Skips null entries. An empty list counts as complete.
    /// </summary>
    public bool IsCompleteEndAnimation()
    {
        for (int i = 0; i < characters.Count; ++i)
        {
            if (characters[i] != null)
            {
                if (!characters[i].IsCompleteGameEnd)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public bool IsCorrectPosition(CharaPath path)
    {
        for (int i = 0; i < characters.Count; ++i )
        {
            if (characters[i] != null)
            {
                if (!characters[i].IsCorrectPath(path))
                {
                    return false;
                }
            }
        }      
        return true;
    }

    /// <summary>
    /// A character counts as idle only when it is not moving and its current animation name is
    /// exactly "idle".
    /// </summary>
    public bool IsAllIdle()
    {
        for (int i = 0; i < characters.Count; ++i )
        {
            if (characters[i] != null)
            {
                if (characters[i].IsMove || characters[i].GetCuuretnAniName() != "idle")
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Only active characters are checked, so knocked-down ones never block a new request.
    /// </summary>
    public bool IsAllTurnReadyState()
    {
        for (int i = 0; i < _activeCharacters.Count; ++i)
        {
            if (!_activeCharacters[i].IsTurnReady())
            {
                return false;
            }
        }
        return true;
    }

    public Path GetNormalPath(int alignedIndex)
    {
        return paths.GetNormalPath(alignedIndex);
    }

    public List<Path> GetWantFoodPathList(int alignedIndex)
    {
        return paths.GetWantFoodPathList(alignedIndex);
    }

    public Path GetWantFoodPath(int alignedIndex)
    {
        return paths.GetWantFoodPath(alignedIndex);
    }

    public Path GetGloomyMaxPath(int alignedIndex)
    {
        return paths.GetGloomyMaxPath(alignedIndex);
    }

    /// <summary>
    /// The fever path depends on both the asking index and the fever character's AlignedIndex. It
    /// is null outside fever.
    /// </summary>
    public Path GetFeaverPath(int alignedIndex)
    {
        if (feverCharacter)
        {
            return paths.GetFeaverPath(alignedIndex, feverCharacter.AlignedIndex);
        }
        return null;
        
    }

    /// <summary>
    /// Does not reset _eatTurn or _prevWantFoodCharacter. With _intervalTurn at 0, the first
    /// request can start as soon as IsSetWantFood's other conditions hold.
    /// </summary>
    private void InitValues()
    {
        _wantCharaNum = -1;
        isWantFood = false;
        IsFeverMode = false;
        _timer = 0;
        _intervalTurn = 0;
        _waitTurn = 0;
        wantBubble.HideBubble();
        speechBubble.HideBubble();
        isFlyFood = false;
    }


    // Update is called once per frame
    void Update () {

        // Before play begins, only taps are handled.
        if(gm.playState == PLAY_STATE.START) {
            UpdateInput();
        }
        if(gm.playState == PLAY_STATE.PLAY) {
            
			// In event mode the whole frame is skipped, including tap handling.
			if(gm.IsEventMode()){
                return;
            }
			if(!IsFeverMode){
				UpdatePlay();
			} else {
				UpdateFever();
			}
            UpdateInput();
		}
		else if (gm.playState == PLAY_STATE.OVER) {
            // OVER and WIN both push each character into GameEnd, and only assign the state when
            // it differs.
            foreach (var chara in characters)
            {
                if (chara.state != Character.State.GameEnd)
                {
                    chara.state = Character.State.GameEnd;
                }
            }
        }
        else if (gm.playState == PLAY_STATE.WIN)
        {
            foreach (var chara in characters)
            {
                if (chara.state != Character.State.GameEnd)
                {
                    chara.state = Character.State.GameEnd;
                }
            }
        }
	}

    private void UpdateInput() {

        if (Input.GetMouseButtonDown(0))
        {
            // Taps count only when exactly one UI view is on the stack during play, or during the
            // tutorial's select-character step.
            if ((UIMgr.instance.GetViewStackCount() == 1 && gm.playState == PLAY_STATE.PLAY) || _tutorialMgr.IsSelectCharacter())
            {
                RaycastHit hit;
                Ray ray = _mainCam.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    // Only colliders tagged "Character" open the info panel.
                    if (hit.collider.tag.Equals("Character"))
                    {
                        var targetChara = hit.collider.GetComponent<Character>();

                        if (_tutorialMgr.IsSelectCharacter())
                        {
                            // In the tutorial step only the character in slot 1 responds. The tap
                            // also marks the step as done and hides the guiding hand. Taps on
                            // other characters are ignored.
                            if (characters[1] == targetChara)
                            {
                                targetChara = hit.collider.GetComponent<Character>();
                                var panel = UIMgr.instance.GetpnlView(UI_VIEW.CHARACTER_INFO) as UIpnlCharaInfo;
                                UIMgr.instance.ShowPanel(UI_VIEW.CHARACTER_INFO, "offbackscreen");
                                panel.SetInfos(targetChara.charaTypeId, targetChara.costumeId);
                                _tutorialMgr.SetHandPosition(false);
                                _tutorialMgr.alreadySelectCharacter = true;
                            }
                        }
                        else
                        {
                            var panel = UIMgr.instance.GetpnlView(UI_VIEW.CHARACTER_INFO) as UIpnlCharaInfo;
                            UIMgr.instance.ShowPanel(UI_VIEW.CHARACTER_INFO, "offbackscreen");
                            panel.SetInfos(targetChara.charaTypeId, targetChara.costumeId);
                            panel.SetInGameEvent();
                        }
                    }
                }
            }
        }
        
    }
  
    private void UpdateTutorialMode() {
    }

    /// <summary>
    /// The order is: start a request if allowed, fail it if its turn limit is reached, then show
    /// the idle speech bubble. For example, with character_max_turn = 5, after five AddEatTurn
    /// calls the next frame in which IsCheckPossibleMove is true calls FailFood.
    /// </summary>
    private void UpdatePlay() {

        if(IsSetWantFood()) {
            SetWantFood();
        }        

        if(gm.IsCheckPossibleMove() && _eatTurn >= LevelData.instance.character_max_turn) {
            FailFood();
        }

        if(_wantCharaNum == -1 && showSpeechBubble == false) {
            speechBubble.ShowBubble();
        }
    }

    /// <summary>
    /// A tutorial forced-match event fixes the character. Otherwise the index is drawn with Unity's
    /// integer Random.Range, whose upper bound is exclusive. With an empty active list,
    /// _wantCharaNum is left unchanged.
    /// </summary>
    public void DecisionCharacters() {
        if(_tutorialMgr.IsForceMatchEvent()) {
            _wantCharaNum = _tutorialMgr.GetWantCharaNum();
            _activeCharacters[_wantCharaNum].SetWantFood(true);
            return;
        }
        if(_activeCharacters.Count != 0) {
            if (_prevWantFoodCharacter == null) {
                _wantCharaNum = Random.Range(0, _activeCharacters.Count);
            } else {
                _wantCharaNum = Random.Range(0, _activeCharacters.Count);
                // With two or more active characters, the draw repeats until it differs from the
                // previous requester. With one, that character may ask again.
                if(_activeCharacters.Count != 1 || _activeCharacters[_wantCharaNum] != _prevWantFoodCharacter) {
                    while(_activeCharacters[_wantCharaNum] == _prevWantFoodCharacter) {
                        _wantCharaNum = Random.Range(0, _activeCharacters.Count);
                    }
                }
            }

            // A character busy with a one-shot animation cancels the pick. _wantCharaNum becomes
            // -1, SetWantFood skips showing a bubble, and IsSetWantFood allows another try on a
            // later frame.
            if(_activeCharacters[_wantCharaNum].state == Character.State.OnceAni) {
                _wantCharaNum = -1;
            } else {
                _activeCharacters[_wantCharaNum].SetWantFood(true);
            }
        }
    }

    public void DecisionWantFood() {
        if (_tutorialMgr.IsForceMatchEvent()) {
            wantFood = _tutorialMgr.GetWantFood();
            return;
        }

        // The color comes from the special block manager, and the board's glow values are reset
        // for the new request.
        wantFood = gm.spBlockMgr.RandomColor();
        gm.ResetGlowValues();
    }

    /// <summary>
    /// In fever the fever character alone eats. Otherwise the food counts only when a request is
    /// pending and a block is in flight. Every active character reacts, then the requester is
    /// recorded as previous and the turn counters restart.
    /// </summary>
    public void EatFood()
    {
        if(IsFeverMode) {
            feverCharacter.FeverEatFood();
        } else{
            if(isWantFood && isFlyFood) {
                ClearTurn();
                for(int i = 0; i < _activeCharacters.Count; ++i) {
                    _activeCharacters[i].EatFood();
                }

                var charaTypeId = _activeCharacters[_wantCharaNum].charaTypeId;

                _activeCharacters[_wantCharaNum].SetWantFood(false);
                _prevWantFoodCharacter = _activeCharacters[_wantCharaNum];
                _wantCharaNum = -1;
                
                wantBubble.HideBubble();
                _timer = 0;

                isFlyFood = false;
                isWantFood = false;
            }
        }
    }

    /// <summary>
    /// Does nothing without a pending request. The requester is stored as previous, so the next
    /// pick avoids it when another character is available.
    /// </summary>
    public void FailFood() {
        if(isWantFood) {
            _prevWantFoodCharacter = _activeCharacters[_wantCharaNum];

            for (int i = 0; i < _activeCharacters.Count; ++i) {
                _activeCharacters[i].FailFood();
            }
            
            _activeCharacters[_wantCharaNum].SetWantFood(false);
            
            wantBubble.HideBubble();
            _timer = 0;
            _wantCharaNum = -1;
            isWantFood = false;

            ClearTurn();
        }
    }

    /// <summary>
    /// A color is chosen and shown only if DecisionCharacters produced a valid index. The
    /// tutorial's forced-match step advances only after the bubble is up.
    /// </summary>
    public void SetWantFood() {
        DecisionCharacters();
        if(_wantCharaNum >= 0) {
            DecisionWantFood();
            speechBubble.HideBubble();
            wantBubble.ShowBubble(_activeCharacters[_wantCharaNum].bubbleTrans, wantFood);
            isWantFood = true;

            if (_tutorialMgr.IsForceMatchEvent())
            {
                _tutorialMgr.SetForceMatch();
            }
        }
    }

    public bool IsSetWantFood() {
        // All must hold: no pending request, blocks not all stopped, the possible-move check done,
        // every active character turn-ready, and enough waiting turns.
        if (!isWantFood && !gm.IsAllStopBlocks () && gm.checkedPossibleMove && IsAllTurnReadyState() && _waitTurn >= _intervalTurn) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: if GetIntervalTurn returns 3, AddWaitTurn must run three times before IsSetWantFood
    /// can pass again.
    /// </summary>
    public void ClearTurn() {
        _eatTurn = 0;
        _waitTurn = 0;
        _intervalTurn = LevelData.instance.GetIntervalTurn();
    }

    public int GetCurrentEatTurn() {
        return _eatTurn;
    }

    public void AddEatTurn() {
        _eatTurn++;
        // Each eaten turn also advances the want bubble's gauge.
        wantBubble.SetGuage(_eatTurn);
    }

    public void AddWaitTurn() {
        _waitTurn++;
    }

    public bool IsEatFood(BLOCK_COLOR color) {
        // A block is accepted only while a request is pending, no other food is flying, and its
        // color matches the requested one.
        if(isWantFood && !isFlyFood && wantFood == color)
            return true;

        return false;
    }

    public BLOCK_COLOR GetWantFood() {
        return wantFood;
    }

    /// <summary>
    /// Returns the target mouth in tk2d coordinates for the flying food. Outside fever with no
    /// request it returns Vector3.zero.
    /// </summary>
    public Vector3 GetTargetMouthPos() {
        Vector3 pos;
        if (IsFeverMode)
        {
              pos = feverCharacter.mouthTrans.position;
        }
        else
        {
            if (_wantCharaNum == -1){
                return Vector3.zero;
            }
            pos = _activeCharacters[_wantCharaNum].mouthTrans.position;
        }

        Vector3 v = CameraMgr.instance.ConvertMainToTk2dPos(pos);

        return v;
    }

    public float GetFeaverGuage() {
        return feverCharacter.GetFeverGuage();
    }

    public void AddKnockDownCharacter(Character chara) {
        // If the requester is knocked down, its request is cancelled and the turn counters
        // restart.
        if(_wantCharaNum != -1 && _activeCharacters [_wantCharaNum] == chara) {
            chara.SetWantFood(false);
            wantBubble.HideBubble();
            _wantCharaNum = -1;
            _timer = 0;
            isWantFood = false;
            ClearTurn();
        }

        // Removing an entry before the requester shifts its index. Example: active [A,B,C,D] with
        // requester C at 2. B is knocked down at index 1 < 2, so the index drops to 1, and after
        // removal [A,C,D] index 1 is still C.
        int removedIdx = _activeCharacters.IndexOf(chara);
        if(_wantCharaNum != -1 && removedIdx != -1 && removedIdx < _wantCharaNum)
            _wantCharaNum--;

        if(_activeCharacters.Contains(chara))
            _activeCharacters.Remove(chara);

        // The Contains check keeps a character from being listed twice when it is reported again.
        if(!_knockDownCharacters.Contains(chara))
            _knockDownCharacters.Add(chara);
    }

    /// <summary>
    /// The timer runs every frame, even while the possible-move check is pending. Failure needs the
    /// timer past fever_duration and no success from the fever character. Otherwise the mode ends
    /// as a success once the character reports it is over.
    /// </summary>
    public void UpdateFever() {
        _timer += Time.deltaTime;

        if(!gm.checkedPossibleMove) {
            return;
        }

        if(_timer > LevelData.instance.fever_duration &&
            !feverCharacter.IsSuccessFever()) {
            FailFeverMode();
        } else if(feverCharacter.IsEndFeverMode()) {
            SuccessFeverMode();
        }
    }

    public void OnFeverEffects() {
        fxLightBox.gameObject.SetActive(true);
        directionalLight.gameObject.SetActive(false);
        feverObjects.SetActive(true);
    }

    /// <summary>
    /// Turns off spotlights on every character and the dropped box, if any, then brings back the
    /// normal directional light.
    /// </summary>
    public void OffFeverEffects() {
        feverBubble.HideBubble();
        fxLightBox.gameObject.SetActive(false);
        if(_boxAnimation)
            _boxAnimation.OffSpotLight();

        for (int i = 0; i < characters.Count; ++i ) {
            characters[i].OffSprotLight();  
        }

        feverObjects.SetActive(false);
        directionalLight.gameObject.SetActive(true);
    }

    public void StartFeverMode(Character feverChara) {

        speechBubble.HideBubble();
        wantBubble.HideBubble();

        feverCharacter = feverChara;
        IsFeverMode = true;
        isWantFood = false;
        // Only the character's want flag is cleared here. The bubbles were hidden above and
        // isWantFood is reset.
        if(_wantCharaNum != -1)
            _activeCharacters[_wantCharaNum].SetWantFood(false);
        _timer = 0;

        feverBubble.ShowBubble(feverCharacter.bubbleTrans);
        
        OnFeverEffects();
        SoundManager.instance.PlayBGM(Bgm.fever);


        SoundManager.instance.Play(Sound.fever_c);
    }

    /// <summary>
    /// Food counts toward fever only while the fever character is in the READY or BIG state.
    /// </summary>
    public bool IsFeverEatFood() {
        if (IsFeverMode) {
            if (feverCharacter.feverState == Character.FeverState.READY ||
                feverCharacter.feverState == Character.FeverState.BIG) {
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Differs from SuccessFeverMode only in the flag passed to EndFeverMode, the statistic
    /// recorded and the tutorial step (4 here, 3 for success).
    /// </summary>
    public void FailFeverMode() {
        IsFeverMode = false;
        foreach (var chara in _activeCharacters) {
            chara.EndFeverMode(false);
        }
        feverCharacter = null; 
		InGameData.AddFeverFail ();
        OffFeverEffects();
		
		SoundManager.instance.PlayBGM (Bgm.main);

        TutorialMgr.instance.FeverTutorial(4, 0);
    }

    public void SuccessFeverMode() {
        IsFeverMode = false;
        foreach(Character chara in _activeCharacters) {
            chara.EndFeverMode(true);
        }
        feverCharacter = null;
		InGameData.AddFeaverSuccess ();
        OffFeverEffects();
		
		SoundManager.instance.PlayBGM (Bgm.main);

        TutorialMgr.instance.FeverTutorial(3, 0);
    }

    /// <summary>
    /// The box lands on the side opposite the fever character. AlignedIndex 0 or 1 puts it at x =
    /// 0.5, and higher indexes put it at x = -0.5.
    /// </summary>
    public void DropBox() {
        GameObject box = Util.CreateGameObject(null, boxPrefab);
        if(feverCharacter.AlignedIndex < 2)
            box.transform.position = new Vector3(0.5f, 0.15f, 3.5f);
        else
            box.transform.position = new Vector3(-0.5f, 0.15f, 3.5f);

        _boxAnimation = box.GetComponent<BoxAnimation>();
        _boxAnimation.Play();
    }

    /// <summary>
    /// The want bubble is hidden or shown only while a request exists, so OnBubble never shows a
    /// bubble that has no target.
    /// </summary>
    public void OffBubble() {
        speechBubble.HideBubble();
        if (IsFeverMode){
            feverBubble.gameObject.SetActive(false);
        } else {
            if (_wantCharaNum != -1) {
                wantBubble.gameObject.SetActive(false);
            }
        }
    }

    public void OnBubble() {
        if (IsFeverMode){
            feverBubble.gameObject.SetActive(true);
        } else {
            if (_wantCharaNum != -1) {
                wantBubble.gameObject.SetActive(true);
            }
        }
    }

    public bool HasKnockDownCharacter() {
        if(_knockDownCharacters.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// False if anyone is knocked down or any active character has a negative happyLevel. Zero
    /// counts as normal.
    /// </summary>
    public bool IsAllNormalOrHappy() {
        if(HasKnockDownCharacter())
            return false;

        for(int i = 0; i < _activeCharacters.Count; ++i) {
            if(_activeCharacters[i].happyLevel < 0)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the active list from all characters in slot order and revives each one.
    /// </summary>
    public void AllRevival() {
        _activeCharacters.Clear();
        for(int i = 0; i < this.characters.Count; ++i) {
            _activeCharacters.Add(characters[i]);
            characters[i].Revival();
        }
    }

    public int GetCostumeCount(int lvCostume) {
        int returnNum = 0;
        for (int i = 0; i < characters.Count; ++i ) {
            if (characters[i].costumeId == lvCostume) {
                returnNum++;
            }
        }
        return returnNum;
    }

    public void CheatFeaverMode() {
        Debug.Log("IsFever Mode : " + IsFeverMode);
        _timer = 0;
        // Picks a random active character to start fever, then forces every character into the
        // Fever state.
        int feverNum = Random.Range(0, _activeCharacters.Count);
        StartFeverMode(_activeCharacters[feverNum]);

        for (int i = 0; i < characters.Count; ++i ) {
            characters[i].state = Character.State.Fever;
        }
    }

    public void CheatAllCharaState(Character.State changeState) {
        for(int i = 0; i < characters.Count; ++i) {
            CheatCharaState(changeState, i);
        }
    }

    /// <summary>
    /// Any pending request is cancelled first. A character leaving KnockDown is appended back to
    /// the active list. happyLevel is set per state: KnockDown -5, GloomyMax -4, Gloomy -2, Normal
    /// 0, Happy 2, HappyMax 3. Other states keep the current value.
    /// </summary>
    public void CheatCharaState(Character.State changeState, int slotIdx) {
        if (_wantCharaNum != -1) {
            _activeCharacters[_wantCharaNum].SetWantFood(false);
        }

        wantBubble.HideBubble();
        _timer = 0;
        _wantCharaNum = -1;
        isWantFood = false;
        ClearTurn();

        if(characters[slotIdx].state == Character.State.KnockDown && changeState != Character.State.KnockDown) {
            _knockDownCharacters.Remove(characters[slotIdx]);
            _activeCharacters.Add(characters[slotIdx]);
        }

        if (changeState == Character.State.KnockDown) {
            characters[slotIdx].happyLevel = -5;
        }
        else if (changeState == Character.State.GloomyMax) {
            characters[slotIdx].happyLevel = -4;
        }
        else if (changeState == Character.State.Gloomy) {
            characters[slotIdx].happyLevel = -2;
        }
        else if (changeState == Character.State.Normal) {
            characters[slotIdx].happyLevel = 0;
        }
        else if (changeState == Character.State.Happy) {
            characters[slotIdx].happyLevel = 2;
        }
        else if (changeState == Character.State.HappyMax) {
            characters[slotIdx].happyLevel = 3;
        }

        characters[slotIdx].state = changeState;
    }
}
