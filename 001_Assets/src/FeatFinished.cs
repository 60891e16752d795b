/*
 * Spawns a short "finished" effect under the given parent on the stage camera's layer, then floats
 * it up 40 units and fades it out over three seconds before destroying it.
 */
using UnityEngine;

public class FeatFinished : MonoBehaviour
{
    public static void Create(GameObject parent)
    {
        FeatFinished instance = DataLoadManager.Instance.LoadUI<FeatFinished>("CalraRio/FeatWnd/FeatFinished",true);
        instance.transform.parent = parent.transform;

        instance.transform.localScale = new Vector3(0.1f, 0.1f, 0);
        instance.transform.localRotation = Quaternion.Euler(new Vector3(30, 0, 0));
        // Starts 100 units back along the stage camera's facing, then shifts by (-2, 32, 0).
        Vector3 localPos = Cameras.Instance.CameraStage.transform.rotation * (Vector3.forward * -100) + new Vector3(-2, 32, 0);
        instance.transform.localPosition = localPos;
        NGUITools.SetLayer(instance.gameObject, Cameras.Instance.CameraStage.gameObject.layer);

        TweenPosition.Begin(instance.gameObject, 3, localPos + new Vector3(0, 40, 0));
        TweenAlpha.Begin(instance.gameObject, 3, 0);
        Destroy(instance.gameObject, 3);
    }
}
