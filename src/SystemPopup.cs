/*
 * A reusable message dialog with a one-button or two-button layout and optional callbacks.
 * SetDialog opens it, fills in the message and stores the callbacks and the background choice. The
 * OK/Yes and No handlers close it and then run the matching stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SystemPopup : MonoBehaviour
{
    [SerializeField]
    private GameObject bgObject_;
    [SerializeField]
    private GameObject oneBtnObj_;
    [SerializeField]
    private GameObject twoBtnObj_;

    [SerializeField]
    private Text msgBox_;

    /// <summary>
    /// Run by OK/Yes; every SetDialog call replaces it, and it may be null.
    /// </summary>
    private Action btn1Action_;
    private Action btn2Action_;
    /// <summary>
    /// Chosen per dialog: when false, OK/Yes hides the popup but leaves the background object
    /// active.
    /// </summary>
    private bool BackgroundDisable_;

    //use on many function
    public void SetDialog(string _content, bool _ok = false, bool _bgDisable = true, Action _btn1 = null, Action _btn2 = null)
    {
        this.gameObject.SetActive(true);
        bgObject_.SetActive(true);
        msgBox_.text = _content;
        // True shows the single-button layout and false the two-button layout, so exactly one is
        // active.
        oneBtnObj_.SetActive(_ok);
        twoBtnObj_.SetActive(!_ok);

        btn1Action_ = _btn1;
        btn2Action_ = _btn2;
        BackgroundDisable_ = _bgDisable;
    }

    //use on SystemPopup, BuyItemPopup, SoundBtn
    public void DisableSystemPopup()
    {
        oneBtnObj_.SetActive(false);
        twoBtnObj_.SetActive(false);
        this.gameObject.SetActive(false);
        bgObject_.SetActive(false);
    }

    public void DisableNoneBG()
    {
        oneBtnObj_.SetActive(false);
        twoBtnObj_.SetActive(false);
        this.gameObject.SetActive(false);
    }

    //use option on SystemPopup, BuyItemPopup
    public void OnClickOkAndYesBtn()
    {
        if (BackgroundDisable_)
        {
            DisableSystemPopup();
        }
        else
        {
            DisableNoneBG();
        }

        // The popup closes first, so the callback can open a new dialog.
        if (btn1Action_ != null)
        {
            btn1Action_();
        }
    }

    //use option on SystemPopup, BuyItemPopup
    public void OnClickNoBtn()
    {
        // No always hides the background too, whatever _bgDisable was.
        DisableSystemPopup();

        if (btn2Action_ != null)
        {
            btn2Action_();
        }
    }
}
