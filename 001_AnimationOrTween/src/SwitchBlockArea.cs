/*
 * Shows a switch highlight centred on a board cell, with four arm sprites. Each arm is visible
 * only when the neighbouring cell in that direction exists and reports itself switchable. Show and
 * Hide toggle the object and its animation, and CheckArea moves the highlight and updates the
 * arms.
 */
using UnityEngine;

public class SwitchBlockArea : MonoBehaviour
{
	private tk2dSprite _centerArea;
	private tk2dSprite _upArea;
	private tk2dSprite _downArea;
	private tk2dSprite _leftArea;
	private tk2dSprite _rightArea;

    private void Awake()
    {
        // The children must be named exactly Center, Up, Down, Left and Right; a missing child
        // fails here.
        _centerArea = transform.FindChild("Center").GetComponent<tk2dSprite>();
        _upArea = transform.FindChild("Up").GetComponent<tk2dSprite>();
        _downArea = transform.FindChild("Down").GetComponent<tk2dSprite>();
        _leftArea = transform.FindChild("Left").GetComponent<tk2dSprite>();
        _rightArea = transform.FindChild("Right").GetComponent<tk2dSprite>();
    }

    private void Start()
    {
        this.animation.Play();
        
    }

    public void Show()
    {
        gameObject.SetActive(true);

        this.animation.Play();
    }

    public void CheckArea(int posX, int posY)
    {
        GameMgr gm = GameMgr.instance;

        // The centre is moved onto the cell's world position; only the four arms change
        // visibility.
        Vector3 pos = gm.GetCell(posX, posY).worldPos;

        this.transform.position = pos;
        
        Cell cell = gm.GetCell(posX-1, posY);
        if( cell != null && cell.IsSwitchable() ) { _leftArea.gameObject.SetActive(true);}
        else { _leftArea.gameObject.SetActive(false); }


        cell = gm.GetCell(posX+1, posY);
        if( cell != null && cell.IsSwitchable() ) { _rightArea.gameObject.SetActive(true);}
        else { _rightArea.gameObject.SetActive(false); }

        // Up is posY + 1 and down is posY - 1. A null neighbour, off the board, hides its arm.
        cell = gm.GetCell(posX, posY+1);
        if( cell != null && cell.IsSwitchable() ) { _upArea.gameObject.SetActive(true);}
        else { _upArea.gameObject.SetActive(false); }        

        cell = gm.GetCell(posX, posY-1);
        if( cell != null && cell.IsSwitchable() ) { _downArea.gameObject.SetActive(true);}
        else { _downArea.gameObject.SetActive(false); }
    }

    public void Hide()
    {
        
        // The animation is stopped before the object is deactivated; Show reactivates the object
        // and restarts the animation.
        this.animation.Stop();
        
        gameObject.SetActive(false);
    } 
}
