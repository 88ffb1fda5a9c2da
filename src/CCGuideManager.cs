using UnityEngine;
using UnityEngine.UI;

// The guide hand that shows the player where to tap, made under a UI parent.
public class CCGuideManager : MonoBehaviour
{
    public static CCGuideManager Create(Transform parent)
    {
        GameObject hand = new GameObject("GuideHand", typeof(Image));
        hand.GetComponent<Image>().raycastTarget = false;
        hand.transform.SetParent(parent, false);
        hand.SetActive(false);
        return hand.AddComponent<CCGuideManager>();
    }

    // Shows the hand clicking at a world point.
    public void ShowHandClick(Vector3 worldPos)
    {
        transform.position = worldPos;
        gameObject.SetActive(true);
    }

    // Hides the hand, its moving finger stopped.
    public void HideHandClick()
    {
        LeanTween.cancel(gameObject);
        gameObject.SetActive(false);
    }

    // Shows the finger moving from one point to another, over and over while loop, else once.
    public void ShowFinger(Vector3 from, Vector3 to, bool loop)
    {
        LeanTween.cancel(gameObject);
        transform.position = from;
        gameObject.SetActive(true);
        LeanTween.move(gameObject, to, 1f).setOnComplete(() =>
        {
            if (loop)
            {
                ShowFinger(from, to, true);
            }
            else
            {
                HideHandClick();
            }
        });
    }
}
