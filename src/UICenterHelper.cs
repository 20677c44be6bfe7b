/*
 * Centers a pair of UI elements side by side as one group around the parent's local x origin. Each
 * method adds the two preferred widths and the gap, starts at minus half of that total, and sets
 * only the x of each local position, leaving y and z as they were.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace SydaTia.Game
{
    public class UICenterHelper
    {
        /// <summary>
        /// 将 Image 和 Text 作为一个整体居中设置
        /// </summary>
        /// <param name="img">图片</param>
        /// <param name="text">文字</param>
        /// <param name="offset">间距</param>
        public static void CenterImageWithText(Image img, Text text, float offset)
        {
            float textWidth = text.preferredWidth;
            float imgWidth = img.preferredWidth;

            float totalWidth = textWidth + imgWidth + offset;
            float startX = -totalWidth * 0.5f;  // 左边起点

            // 设置 Image 中心点
            Vector3 imgPos = img.transform.localPosition;
            imgPos.x = startX + imgWidth * 0.5f;
            img.transform.localPosition = imgPos;

            // 设置 Text 中心点（放在 Image 右侧）
            Vector3 textPos = text.transform.localPosition;
            // With an image width of 40, a text width of 100 and an offset of 10, the total is 150
            // and startX is -75. The image center lands at -55 and the text x at -25, which is
            // where the text's left edge belongs, so the pair centers when the text's pivot is on
            // its left side.
            textPos.x = startX + imgWidth + offset;
            text.transform.localPosition = textPos;
        }

        public static void CenterTextWithText(Text textOne, Text textTwo, float offset)
        {
            float firstTextWidth = textOne.preferredWidth;
            float secondTextWidth = textTwo.preferredWidth;

            float totalWidth = firstTextWidth + secondTextWidth + offset;
            float startX = -totalWidth * 0.5f;  // 左边起点

            // 设置 firstText 中心点（放在 secondText左侧）
            Vector3 firstTextPos = textOne.transform.localPosition;
            firstTextPos.x = startX + firstTextWidth * 0.5f;
            textOne.transform.localPosition = firstTextPos;

            // 设置 secondText 中心点（放在 firstText 右侧）
            Vector3 lastTextPos = textTwo.transform.localPosition;
            // The second text also gets its left edge position, startX plus the first width plus
            // the gap, while the first text gets its center.
            lastTextPos.x = startX + firstTextWidth + offset;
            textTwo.transform.localPosition = lastTextPos;
        }
    }
}
