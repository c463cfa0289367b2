/*
 * Shows an on-screen frame rate counter for debugging. Update counts frames and recomputes the
 * rate about once per second. OnGUI draws the rate as a button that shows or hides four more
 * buttons, each switching one assigned camera on or off.
 */
using UnityEngine;

public class fps : MonoBehaviour {
    public Camera effectCam;
    public Camera uiCam;
    public Camera charaCam;
    public Camera boardCam;

    private float _fps;
    private float _frame;
    private float _last;
	private float timer;

    private bool isOn = false;

    // Use this for initialization
	void Awake () {
	}

	void Start()
	{
        _last = Time.time;
	}
	
	// Update is called once per frame
	void Update () {

		timer += Time.deltaTime;

		// The frame that crosses one second is not counted in the else branch, hence the +1: 59
		// counted frames and a crossing at 1.0 s give 60 / 1.0 = 60.
		if(timer >= 1.0f)
		{
			_fps = (_frame+1)/timer;
			timer = 0.0f;
			_frame = 0;
		}
		else
		{
			_frame++;
		}
	}

	void OnGUI()
	{
		GUI.color = Color.red;
		GUI.skin.box.fontSize = 25;
		// Pressing the rate button flips isOn; when it is off, the method returns before the
		// camera buttons are drawn.
		if(GUI.Button(new Rect(Screen.width*0.5f-50, 10, 100,50),string.Format("{0:f1}",_fps)))
        {
            isOn = !isOn;
        }

        if( isOn == false)
            return;

        if(GUI.Button(new Rect(Screen.width*0.5f-50,80,100,50),"Effect Cam"))
        {
            effectCam.enabled = !effectCam.enabled;
        }

        if(GUI.Button(new Rect(Screen.width*0.5f-50,160,100,50),"UI Cam"))
        {
            uiCam.enabled= !uiCam.enabled;
        }

        if(GUI.Button(new Rect(Screen.width*0.5f-50,230,100,50),"Character Cam"))
        {
            charaCam.enabled= !charaCam.enabled;
        }
        
        if(GUI.Button(new Rect(Screen.width*0.5f-50,300,100,50),"Board Cam"))
        {
            boardCam.enabled= !boardCam.enabled;
        }
        
	}
}
