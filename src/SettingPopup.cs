/*
 * Shows and toggles the sound, vibration and controller options kept in the saved player data.
 * OpenSetting matches each on/off pair of graphics to the stored flags and shows the guest ID and
 * app version. Each OnClick handler flips one flag, updates that pair of graphics and saves at
 * once. Sound is the only option also passed to the sound manager here, as a mute setting. The
 * customer-service button hands a fixed title, the guest ID and the app version to the helper's
 * mail function.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPopup : MonoBehaviour
{
    /// <summary>
    /// Every method here reads the on/off group arrays at indices 0 and 1, so each needs at least
    /// two entries; further entries are never touched.
    /// </summary>
    [SerializeField]
    private GameObject[] musicOnGroup_;
    [SerializeField]
    private GameObject[] musicOffGroup_;
    [SerializeField]
    private GameObject[] vibrationOnGroup_;
    [SerializeField]
    private GameObject[] vibrationOffGroup_;
    [SerializeField]
    private GameObject[] controllerOnGroup_;
    [SerializeField]
    private GameObject[] controllerOffGroup_;

    [SerializeField]
    private Text pinText_;
    [SerializeField]
    private Text appVersion_;

    //use on GameUIManager
    public void OpenSetting()
    {
        //-------sound group---------------
        for (int i = 0; i < 2; i++)
        {
            // On and off objects always get opposite states, so exactly one of each pair is
            // active.
            musicOnGroup_[i].SetActive(GameManager.instance_.PlayerData.sound_);
            musicOffGroup_[i].SetActive(!GameManager.instance_.PlayerData.sound_);
        }
        //-------sound group---------------

        //-------vibration group---------------
        for (int i = 0; i < 2; i++)
        {
            vibrationOnGroup_[i].SetActive(GameManager.instance_.PlayerData.vibration_);
            vibrationOffGroup_[i].SetActive(!GameManager.instance_.PlayerData.vibration_);
        }
        //-------vibration group---------------

        //-------controller group---------------
        for (int i = 0; i < 2; i++)
        {
            controllerOnGroup_[i].SetActive(GameManager.instance_.PlayerData.controller_);
            controllerOffGroup_[i].SetActive(!GameManager.instance_.PlayerData.controller_);
        }
        //-------controller group---------------

        pinText_.text = "PIN : " + TORREREN_Helper.Instance.PP_GuestID;
        // Application.version is the build's version string from the player settings.
        appVersion_.text = "VERSION : " + Application.version;
    }

    //use option on SettingPopup
    public void OnClickSound()
    {
        GameManager.instance_.PlayerData.sound_ = !GameManager.instance_.PlayerData.sound_;

        for (int i = 0; i < 2; i++)
        {
            musicOnGroup_[i].SetActive(GameManager.instance_.PlayerData.sound_);
            musicOffGroup_[i].SetActive(!GameManager.instance_.PlayerData.sound_);
        }

        // Mute is the inverse of the sound flag, so turning sound off mutes.
        SoundManager.s_Inst.SetMute(!GameManager.instance_.PlayerData.sound_);
        GameManager.instance_.SavePlayerData(false);
    }

    //use option on SettingPopup
    public void OnClickVibration()
    {
        GameManager.instance_.PlayerData.vibration_ = !GameManager.instance_.PlayerData.vibration_;

        for (int i = 0; i < 2; i++)
        {
            vibrationOnGroup_[i].SetActive(GameManager.instance_.PlayerData.vibration_);
            vibrationOffGroup_[i].SetActive(!GameManager.instance_.PlayerData.vibration_);
        }

        GameManager.instance_.SavePlayerData(false);
    }

    //use option on SettingPopup
    public void OnClickController()
    {
        GameManager.instance_.PlayerData.controller_ = !GameManager.instance_.PlayerData.controller_;

        for (int i = 0; i < 2; i++)
        {
            controllerOnGroup_[i].SetActive(GameManager.instance_.PlayerData.controller_);
            controllerOffGroup_[i].SetActive(!GameManager.instance_.PlayerData.controller_);
        }

        GameManager.instance_.SavePlayerData(false);
    }

    //use option on SettingPopup
    public void OnClickCustomerService()
    {
        TORREREN_Helper.Instance.TORREREN_MailCS("Glow wheels", TORREREN_Helper.Instance.PP_GuestID, Application.version);
    }
}
