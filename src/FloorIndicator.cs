/*
 * A pooled, tappable UI badge that shows a one-based floor number and reports taps as a zero-based
 * floor index through OnFloorTap. Its look comes from an animator state, with an optional pulsing
 * scale tween on top.
 */
using GarnoNo;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FloorIndicator : PoolableObject, IPointerClickHandler
{
    [SerializeField] TextMeshProUGUI floorText;

    int floorNumber;

    public UnityAction<int> OnFloorTap;

    public void Init(int floorNo)
    {
        this.floorNumber = floorNo;
        floorText.text = string.Format("{0}", floorNumber);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (OnFloorTap != null)
            OnFloorTap(floorNumber - 1); //floor numbers start from one but indices start from zero
    }

    public void ChangeAnimState(int state)
    {
        // Stops the pulse first, so a notify pulse does not keep running after the state changes.
        iTween.StopByName(this.gameObject, "ScaleUpDown");
        animator.SetInteger("State", state);
    }

    public void ScaleUpDown()
    {
        // Loops without end, ping-ponging the scale to 1.1 every 0.2 seconds, until
        // ChangeAnimState stops it by name.
        iTween.ScaleTo(gameObject, iTween.Hash(
            "name", "ScaleUpDown",
            "x", 1.1f,
            "y", 1.1f,
            "time", 0.2f,
            "looptype", iTween.LoopType.pingPong
            ));
    }

    public override void Init()
    {

    }

    public override void CleanUp()
    {

    }
}
