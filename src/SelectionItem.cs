/*
 * A checkable row that reports its state to the enclosing SelectionPopup: checked rows join its
 * selection and unchecked ones leave it.
 */
using UnityEngine;

public class SelectionItem : MonoBehaviour
{
    public UIToggle checkBox;
    private SelectionPopup parent;

    private bool _isChecked;
    
    public void CheckItem()
    {
        checkBox.value = true;
        _isChecked = true;
        AddOrRemove();
    }

    public void UncheckItem()
    {
        checkBox.value = false;
        _isChecked = false;
        AddOrRemove();
    }

    /// <summary>
    /// Flips only the stored state and leaves checkBox as it is.
    /// </summary>
    public void ChangeState()
    {
        _isChecked = !_isChecked;
        AddOrRemove();
    }

    private void AddOrRemove()
    {
        parent = transform.GetComponentInParent<SelectionPopup>();
        if (_isChecked)
        {
            parent.AddItem(this.gameObject);
        }
        else
        {
            parent.RemoveFriend(this.gameObject);
            // Any uncheck also clears the select-all toggle.
            parent.selectAllToggle.value = false;
        }
    }

}
