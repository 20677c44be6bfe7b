using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The behaviour of a list view's cell.
    /// </summary>
    public class IUListItemView : MonoBehaviour
    {
    }

    /// <summary>
    /// A vertical list: its first child is the cell template (inactive); <see cref="SetDataCount"/>
    /// clones it into cells placed one under the other below the template's position, reuses the
    /// cells it has, hides the ones not needed and renders each shown cell.
    /// </summary>
    public class USimpleListView : MonoBehaviour
    {
        private readonly List<Transform> m_Cells = new List<Transform>();
        private Action<Transform, int> m_CellRenderer;

        public void SetCellRenderer(Action<Transform, int> cellRenderer)
        {
            m_CellRenderer = cellRenderer;
        }

        public void SetDataCount(int count)
        {
            RectTransform template = (RectTransform)transform.GetChild(0);
            while (m_Cells.Count < count)
            {
                int index = m_Cells.Count;
                Transform cell = Instantiate(template.gameObject, transform).transform;
                cell.name = template.name + index;
                cell.localPosition = template.localPosition + GetCellOffset(index, template.sizeDelta);
                m_Cells.Add(cell);
            }
            for (int i = 0; i < m_Cells.Count; i++)
            {
                m_Cells[i].gameObject.SetActive(i < count);
                if (i < count)
                {
                    m_CellRenderer(m_Cells[i], i);
                }
            }
        }

        /// <summary>
        /// Where cell <paramref name="index"/> sits relative to the template.
        /// </summary>
        protected virtual Vector3 GetCellOffset(int index, Vector2 cellSize)
        {
            return new Vector3(0, -cellSize.y * index, 0);
        }
    }

    /// <summary>
    /// A list laid out in rows of as many cells as fit the view's width.
    /// </summary>
    public class UGridListView : USimpleListView
    {
        protected override Vector3 GetCellOffset(int index, Vector2 cellSize)
        {
            int columns = Mathf.Max(1, (int)(((RectTransform)transform).sizeDelta.x / cellSize.x));
            return new Vector3(cellSize.x * (index % columns), -cellSize.y * (index / columns), 0);
        }
    }
}
