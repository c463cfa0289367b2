/*
 * A grid list item that shows a random box chosen by its item code. setData expects the code as a
 * string and redraws at once. SetItemInfo hides the sticker and the premium particles first, so a
 * reused item never keeps them. A click only broadcasts "ClickGachaItem" with no arguments, so
 * listeners cannot learn from the message which box was clicked.
 */
using UnityEngine;

public class UIGachaItem : UIListGridItemBase
{
    public UISprite imgRandomBox;
    public UISprite imgNormalBoxNumber;
    public UIButton btnItem;
    public ParticleSystem psPremiumbox;

    private string itemCode;

    void Awake() {
        UIEventListener.Get(btnItem.gameObject).onClick -= OnClickItem;
        UIEventListener.Get(btnItem.gameObject).onClick += OnClickItem;
    }

    private void OnClickItem(GameObject go) {
        Messenger.Broadcast("ClickGachaItem");
    }

    public override void setData(object obj)
    {
        // Any object that is not a string throws an InvalidCastException here; a null code matches
        // no branch and leaves the box sprite unchanged.
        itemCode = (string)obj;
        SetItemInfo();
    }

    void SetItemInfo()
    {
        psPremiumbox.gameObject.SetActive(false);
        imgNormalBoxNumber.gameObject.SetActive(false);
        // Normal boxes 01 to 04 and the badge box share one box sprite and differ only by their
        // sticker.
        if (itemCode == "R_Normal_01")
        {
            imgNormalBoxNumber.gameObject.SetActive(true);
            imgNormalBoxNumber.spriteName = "img_gachabox01_stiker01";
            imgRandomBox.spriteName = "img_gachabox01";
        }
        else if (itemCode == "R_Normal_02")
        {
            imgNormalBoxNumber.gameObject.SetActive(true);
            imgNormalBoxNumber.spriteName = "img_gachabox01_stiker02";
            imgRandomBox.spriteName = "img_gachabox01";
        }
        else if (itemCode == "R_Normal_03")
        {
            imgNormalBoxNumber.gameObject.SetActive(true);
            imgNormalBoxNumber.spriteName = "img_gachabox01_stiker03";
            imgRandomBox.spriteName = "img_gachabox01";
        }
        else if (itemCode == "R_Normal_04")
        {
            imgNormalBoxNumber.gameObject.SetActive(true);
            imgNormalBoxNumber.spriteName = "img_gachabox01_stiker04";
            imgRandomBox.spriteName = "img_gachabox01";
        }
        else if (itemCode == "R_Premium_01")
        {
            // The premium box gets its own sprite and starts the particle system that was hidden
            // above.
            psPremiumbox.gameObject.SetActive(true);
            psPremiumbox.Play();
            imgRandomBox.spriteName = "img_gachabox03";
        }
        else if (itemCode == "R_Friend_01")
        {
            // The friend box uses its own sprite and shows no sticker.
            imgRandomBox.spriteName = "img_gachabox02";
        }
        else if (itemCode == "R_Badge_01")
        {
            imgNormalBoxNumber.gameObject.SetActive(true);
            imgNormalBoxNumber.spriteName = "img_gachabox01_stiker05";
            imgRandomBox.spriteName = "img_gachabox01";
        }
    }

    private void OnBuy(GameObject go) {
    }

    protected override void initAwake()
    {
    }

    public override void setPhotoLoad()
    {
        
    }
}
