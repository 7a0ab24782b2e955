/*
 * Shows run progress as a vertical bar that grows with a percentage, an icon that rides the bar's
 * top, and a percent label. InitDistance puts the icon at its base position, the bar at a short
 * starting height and the label at 0 percent. UpdateDistance maps 0 to 100 percent onto 0 to 700
 * units of bar height.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubmarineDistance : MonoBehaviour
{
    //private constant
    private const string DISTANCE_STRING = "{0:0}%";
    private const float ICON_DEFAULT_POS = -605f;
    private const float BAR_DEFAULT_HEIGHT = 10f;

    [SerializeField]
    private GameObject submarineIcon_;
    [SerializeField]
    private Image distanceBar_;
    [SerializeField]
    private Text distanceText_;

    //use option on GameplayManager
    public void InitDistance()
    {
        Vector3 icoPos = submarineIcon_.transform.localPosition;
        icoPos.y = ICON_DEFAULT_POS;
        submarineIcon_.transform.localPosition = icoPos;
        distanceBar_.rectTransform.sizeDelta = new Vector2(distanceBar_.rectTransform.sizeDelta.x, BAR_DEFAULT_HEIGHT);
        distanceText_.text = string.Format(DISTANCE_STRING, 0);
    }

    //use option on GameplayManager
    public void UpdateDistance(float _percent)
    {
        // 50 percent gives a 350-unit bar.
        float barScale = (_percent / 100f) * 700f;
        distanceBar_.rectTransform.sizeDelta = new Vector2(distanceBar_.rectTransform.sizeDelta.x, barScale);

        Vector3 icoPos = submarineIcon_.transform.localPosition;
        // The icon sits 12 units below the bar's top, so 50 percent puts it at -605 + 350 - 12 =
        // -267; below about 1.7 percent it would drop under the base, so it is clamped.
        icoPos.y = ICON_DEFAULT_POS + barScale - 12f;
        if (icoPos.y <= ICON_DEFAULT_POS)
        {
            icoPos.y = ICON_DEFAULT_POS;
        }

        submarineIcon_.transform.localPosition = icoPos;
        // The {0:0} format rounds the label to a whole percent.
        distanceText_.text = string.Format(DISTANCE_STRING, _percent);
    }
}
