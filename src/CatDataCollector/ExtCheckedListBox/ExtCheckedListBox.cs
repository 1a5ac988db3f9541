/*
 * Check marks in this checked list box change only through this class's own code paths, which
 * raise m_bInCheckedMode around each change. The ItemCheck handler reverts any change made while
 * the flag is false. The mouse-down handler toggles an item only when the press falls in the
 * leftmost 16 pixels of its row. MoveSelectedItem moves the selected item to the top or bottom or
 * one step up or down, keeping its check state and selection.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace CatDataCollector.ExtCheckedListBox
{
  public class ExtCheckedListBox : CheckedListBox
  {
    public enum Direction
    {
      TOP,
      UP,
      DOWN,
      BOTTOM
    }

    private IContainer components;
    /// <summary>
    /// True only while this class changes check states itself; ExtCheckList_ItemCheck lets a change
    /// through only then.
    /// </summary>
    private bool m_bInCheckedMode;

    public ExtCheckedListBox()
    {
      InitializeComponent();
      this.ItemCheck += new ItemCheckEventHandler(ExtCheckList_ItemCheck);
      this.MouseDown += new MouseEventHandler(ExtCheckList_MouseDown);
      m_bInCheckedMode = false;
    }

    protected override void Dispose(bool disposing)
    {
      // Clean up any resources being used.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    public void MoveSelectedItem(Direction direction)
    {
      try
      {
        int nSelectedIndex = this.SelectedIndex;
        int nCount = this.Items.Count;

        // With no selection, nothing moves and the flag is left untouched.
        if (nSelectedIndex == -1)
          return;

        m_bInCheckedMode = true;

        switch (direction)
        {
          case Direction.TOP:
            if (nSelectedIndex > 0)
            {
              bool bChecked = this.GetItemChecked(nSelectedIndex);
              // Inserting a copy at 0 shifts the original down by one, so it is removed at
              // nSelectedIndex + 1. For example, with index 3 selected the copy goes to 0 and the
              // original, now at 4, is removed.
              this.Items.Insert(0, this.SelectedItem);
              this.SetItemChecked(0, bChecked);
              this.Items.RemoveAt((nSelectedIndex + 1));
              // Set again after the removal: where the check state is kept per item rather than
              // per index, as under Mono, removing the original copy clears it.
              this.SetItemChecked(0, bChecked);
              this.SelectedIndex = 0;
            }
            break;
          case Direction.UP:
            if (nSelectedIndex > 0)
            {
              bool bChecked = this.GetItemChecked(nSelectedIndex);
              // With index 3 selected the copy goes to 2 and the original shifts to 4, which is
              // nSelectedIndex + 1, so that is the index removed.
              this.Items.Insert((nSelectedIndex - 1), this.SelectedItem);
              this.SetItemChecked((nSelectedIndex - 1), bChecked);
              this.Items.RemoveAt((nSelectedIndex + 1));
              this.SetItemChecked((nSelectedIndex - 1), bChecked);
              this.SelectedIndex = nSelectedIndex - 1;
            }
            break;
          case Direction.DOWN:
            if (nSelectedIndex < (nCount - 1))
            {
              bool bChecked = this.GetItemChecked(nSelectedIndex);
              // The copy goes after the next item. With index 3 selected it is inserted at 5, the
              // original at 3 is removed, and the copy shifts to 4; hence the check is set again
              // at nSelectedIndex + 1.
              this.Items.Insert((nSelectedIndex + 2), this.SelectedItem);
              this.SetItemChecked((nSelectedIndex + 2), bChecked);
              this.Items.RemoveAt((nSelectedIndex));
              this.SetItemChecked((nSelectedIndex + 1), bChecked);
              this.SelectedIndex = nSelectedIndex + 1;
            }
            break;
          case Direction.BOTTOM:
            if (nSelectedIndex < (nCount - 1))
            {
              bool bChecked = this.GetItemChecked(nSelectedIndex);
              // The copy is appended at index nCount, and removing the original shifts it to
              // nCount - 1. For example, with 5 items and index 2 selected it ends at 4.
              this.Items.Add(this.SelectedItem, bChecked);
              this.Items.RemoveAt((nSelectedIndex));
              this.SetItemChecked((nCount - 1), bChecked);
              this.SelectedIndex = nCount - 1;
            }
            break;
        }
        m_bInCheckedMode = false;
      }
      catch (Exception ex)
      {
        CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Error in MoveSelectedItem in ExtCheckedListBox", ex);
      }
    }

    public void AddItem(object item, bool bChecked)
    {
      try
      {
        // Raising the flag lets any ItemCheck raised while the checked item is added keep its
        // value.
        m_bInCheckedMode = true;
        this.Items.Add(item, bChecked);
        m_bInCheckedMode = false;
      }
      catch (Exception ex)
      {
        CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Error in AddItem in ExtCheckedListBox", ex);
      }
    }

    public void SetAllItemsChecked(bool bChecked)
    {
      try
      {
        m_bInCheckedMode = true;
        for (int nIndex = 0; nIndex < this.Items.Count; nIndex++)
        {
          this.SetItemChecked(nIndex, bChecked);
        }
        m_bInCheckedMode = false;
      }
      catch (Exception ex)
      {
        CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Error in SetAllItemsChecked in ExtCheckedListBox", ex);
      }
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
      base.OnPaint(pe);
    }

    private void ExtCheckList_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      try
      {
        // Restoring the current value cancels any check change this class did not start, such as
        // one from a keyboard press or the default click handling.
        if (m_bInCheckedMode == false)
          e.NewValue = e.CurrentValue;
      }
      catch (Exception ex)
      {
        CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Error in ExtCheckList_ItemCheck in ExtCheckedListBox", ex);
      }
    }

    private void ExtCheckList_MouseDown(object sender, MouseEventArgs e)
    {
      try
      {
        // Uses the live cursor position converted to client coordinates rather than the event's
        // location.
        System.Drawing.Point point = this.PointToClient(Cursor.Position);
        for (int nIndex = 0; nIndex < this.Items.Count; nIndex++)
        {
          Rectangle rectTmp = this.GetItemRectangle(nIndex);
          // Only the leftmost 16 pixels of each item's row count as its check box area.
          rectTmp.Width = 16;
          if (rectTmp.Contains(point))
          {
            m_bInCheckedMode = true;
            bool bValue = !this.GetItemChecked(nIndex);
            this.SetItemChecked(nIndex, bValue);
            m_bInCheckedMode = false;

            // Stops at the first row hit, so one press toggles at most one item.
            return;
          }
        }
      }
      catch (Exception ex)
      {
        CatCommon.ExceptionLog.ExceptionLog.Instance.Write("Error in ExtCheckList_MouseDown in ExtCheckedListBox", ex);
      }
    }
  }
}
