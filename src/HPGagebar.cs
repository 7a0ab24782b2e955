/*
 * Draws a segmented HP gauge and a percent readout whose colour steps from normal to warning to
 * danger as the value falls. UpdateHPGage shows one segment per three percent and fades the last,
 * partly filled segment. It also turns on a low-HP panel at 30 percent or less. ResetHPBar puts
 * every colour back to normal, sets the readout to 0 and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPGagebar : MonoBehaviour
{
    [SerializeField]
    private Image[] imgHP_;
    [SerializeField]
    private Text hpPercent_;
    [SerializeField]
    private Text hpStaticPercent_;
    [SerializeField]
    private GameObject hpLowPanel_;

    /// <summary>
    /// Index 0 is the normal colour, 1 is used at 60 percent or less and 2 at 30 percent or less,
    /// so at least three entries are needed.
    /// </summary>
    [SerializeField]
    private Color[] staticColor_;

    //use on option in GameplayManager
    public void ResetHPBar()
    {
        for (int i = 0; i < imgHP_.Length; i++)
        {
            imgHP_[i].color = staticColor_[0];
        }

        hpPercent_.color = staticColor_[0];
        hpStaticPercent_.color = hpPercent_.color;
        hpPercent_.text = string.Format("{0:0}", 0);
        hpLowPanel_.SetActive(false);
    }

    //use on GameManager
    public void UpdateHPGage(float _percent)
    {
        // Each segment covers three percent: 50 gives (int)49 / 3 = 16, so segments 0 to 16 show.
        // At 0 the integer division truncates -1 / 3 to 0, so the first segment still shows.
        int colorIndex = (int)(_percent - 1f) / 3;

        for (int i = 0; i < imgHP_.Length; i++)
        {
            if (i <= colorIndex)
            {
                imgHP_[i].gameObject.SetActive(true);
                
                // Image Color Change
                Color tempColor = staticColor_[0];

                // HP State Ratio
                if (_percent <= 30f)
                {
                    tempColor = staticColor_[2];
                }
                else if (_percent <= 60f)
                {
                    tempColor = staticColor_[1];
                }

                // HP Last Gage point
                int cntVal = (int)_percent % 3;
                // The top segment fades by the remainder: 50 % 3 = 2 sets its alpha to 0.6, 49
                // gives 0.3, and a multiple of three leaves it opaque.
                if (i == colorIndex && cntVal != 0)
                {
                    tempColor.a = cntVal * 0.3f;
                }

                imgHP_[i].color = tempColor;
            }
            else
            {
                imgHP_[i].gameObject.SetActive(false);
            }
        }

        // Text Gage Color Change
        hpPercent_.text = string.Format("{0:0}", _percent);
        hpPercent_.color = staticColor_[0];

        // Same thresholds as the segment colours; the low-HP panel is on only at 30 percent or
        // below.
        if (_percent <= 30f)
        {
            hpLowPanel_.SetActive(true);
            hpPercent_.color = staticColor_[2];
        }
        else
        {
            if (_percent <= 60f)
            {
                hpPercent_.color = staticColor_[1];
            }

            if (hpLowPanel_.activeSelf)
            {
                hpLowPanel_.SetActive(false);
            }
        }

        // The static label always copies the readout's final colour.
        hpStaticPercent_.color = hpPercent_.color;
    }
}
