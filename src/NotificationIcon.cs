/*
 * Shows or hides its GameObject and records the state in isActive, so repeated calls do nothing.
 * isActive starts false whatever the object's initial state.
 */
using GarnoNo;

public class NotificationIcon : RGMonoBehaviour
{
    private bool isActive;

    public void Activate()
    {
        if (!isActive)
        {
            gameObject.SetActive(true);

            isActive = true;
        }
    }

    public void Deactivate()
    {
        if (isActive)
        {
            gameObject.SetActive(false);

            isActive = false;
        }
    }
}
