/*
 * Public parameterless methods that each forward to a manager singleton: hiding combo UI,
 * switching camera direction (the lobby one also shows lobby UI), clearing the terrain's
 * updateStopAnimation flag, or hiding the result upgrade effect.
 */
using UnityEngine;

public class AnimationEvent : MonoBehaviour
{
    public void UIComboDisable()
    {
        GameUIManager.instance_.DisableCombo();
    }
    public void LobbyCamera()
    {
        GameManager.instance_.CameraDirection(false);
        GameUIManager.instance_.LobbyUI();
    }

    public void GameCamera()
    {
        GameManager.instance_.CameraDirection(true);
    }

    public void AwakenUpdateBitAnimation()
    {
        TerrainManager.instance_.updateStopAnimation = false;
    }

    public void ResultUpgradeEffect()
    {
        GameUIManager.instance_.ResultPopupUpgradeEffectDisable();
    }


}
