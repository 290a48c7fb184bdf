using System.Collections.Generic;
using SqlAdapter;
using UnityEngine;

/// <summary>
/// Base of every object in space: its data, what it does on enable and each frame, and the
/// functions it offers while selected. A click on the object selects it.
/// </summary>
internal class BasicSpaceObject : MonoBehaviour
{
    /// <summary>
    /// The frame around the object while it is selected or targeted. Drones draw their own frame,
    /// so an object without one draws none here.
    /// </summary>
    [SerializeField]
    private SpriteRenderer _selectFrame;

    /// <summary>
    /// The object's data (it has the Id).
    /// </summary>
    internal BaseInstanceSpaceObject ThisObject;

    /// <summary>
    /// The functions offered while the object is selected.
    /// </summary>
    internal virtual List<FunctionTypeEnum> GetAvailableFunctions()
    {
        return new List<FunctionTypeEnum> { FunctionTypeEnum.Unselect };
    }

    /// <summary>
    /// Whether the target is this object; no target is by default.
    /// </summary>
    internal virtual bool IsTarget(Target target)
    {
        return false;
    }

    /// <summary>
    /// An object comes into the scene unselected: its frame is hidden.
    /// </summary>
    protected void BaseOnEnable()
    {
        if (_selectFrame)
        {
            _selectFrame.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The frame shows in the select colour while the object is selected, else in the target colour
    /// while it is the current target, and turns.
    /// </summary>
    protected void BaseUpdate()
    {
        if (!_selectFrame)
        {
            return;
        }
        var selected = MainPlayerController.CurrentSelectedSpaceObject == this;
        _selectFrame.gameObject.SetActive(selected || IsTarget(MainDataModel.CurrentSelectedTarget));
        _selectFrame.color = selected ? ColorHelper.SelectObjectColor : ColorHelper.TargetColor;
        _selectFrame.transform.Rotate(0f, 0f, MainController.TargetFrameRotationVelocity * Time.deltaTime);
    }

    /// <summary>
    /// Unity calls this when the object's collider is clicked: in space the object becomes the
    /// selected one, as the station button and the target panel select theirs.
    /// </summary>
    private void OnMouseDown()
    {
        if (MainController.GameState != GameStateEnum.GameOnSpace)
        {
            return;
        }
        MainPlayerController.CurrentSelectedSpaceObject = this;
        InSpaceUIViewLogic.ObjectIsSelected = true;
        // The target panel's slot is no longer the selected one, so a click on it selects the
        // target's object again.
        TargetUI.CurrentSelectedTargetNumber = -1;
        ViewGlobalController.FunctionPanelView.NeedUpdate = true;
        TargetUI.NeedUpdateTarget = true;
        TargetPointersController.UpdatePointers(this);
    }
}
