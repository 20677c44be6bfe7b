/*
 * Scales a Text that uses a bitmap font so its glyphs match the requested font size. Each frame,
 * Update fetches the Text once and skips dynamic fonts. When the Text's fontSize differs from the
 * cached textSize, it recaches the size and line height and then sets a uniform scale.
 */
using UnityEngine;
using UnityEngine.UI;


public class BitmapFontScaling : MonoBehaviour
{
    /// <summary>
    /// Cached font size; when the Text's fontSize no longer equals this value, the scale is
    /// recomputed.
    /// </summary>
    [SerializeField]
    private int textSize;
    private float bitmapFontOriginScale;

    private Text targetText;

    // Update is called once per frame
    public void Update()
    {
        // 找不到对应的 Text
        if (targetText == null)
        {
            targetText = GetComponent<Text>();

        }

        if (targetText == null || targetText.font == null || targetText.font.dynamic)
        {
            return;
        }

        if (targetText.fontSize != this.textSize)
        {
            // 当 Text/字号/Size 数据发生变化，刷新缩放
            this.GetFontSize();
            this.UpdateScale();
        }
    }

    private void GetFontSize()
    {
        this.textSize = targetText.fontSize;
        this.bitmapFontOriginScale = targetText.font.lineHeight;
    }

    private void UpdateScale()
    {
        float scale;
        // fix: /0
        if (this.textSize <= 0 || this.bitmapFontOriginScale <= 0)
        {
            // A size or line height of zero or less falls back to scale 1 instead of dividing by
            // zero.
            scale = 1;
        }
        else
        {
            // The scale is font size over line height, so fontSize 32 with lineHeight 64 gives
            // 0.5; an int divided by a float gives float division.
            scale = this.textSize / this.bitmapFontOriginScale;
        }

        this.transform.localScale = new Vector3(scale, scale, scale);
    }
}
