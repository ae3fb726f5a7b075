/*
 * Keeps a UI marker pinned over a world object on screen and hides it while that object is outside
 * the main camera's view. Start moves the marker under the first Canvas found, and Update then
 * repositions or hides it each frame. When DontShowWhenBlocked is set, a raycast from the anchor
 * toward the local player must hit the player before the marker shows (with no local player it stays
 * hidden). The marker destroys itself once its anchor is gone.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingImage : MonoBehaviour
{
    public GameObject anchorGo;
    public Vector3 offset;
    public bool DontShowWhenBlocked;

    private void Start()
    {
        // The marker goes under whichever Canvas is found first, so its screen-point position is
        // drawn as UI.
        transform.SetParent(FindObjectOfType<Canvas>().transform);
    }

    private void Update()
    {
        if (DontShowWhenBlocked)
        {
            // A destroyed anchor compares as false in Unity, so the marker is removed along with
            // it.
            if (!anchorGo)
            {
                Destroy(gameObject);
                return;
            }

            if (RoomMultiplayerMenu.instance.Player && CanBeSeenByCamera(anchorGo))
            {
                // The aim point sits near the top of the player's controller, 0.2 units below its
                // height above the pivot.
                var posPlayer = RoomMultiplayerMenu.instance.Player.transform.position +
                                new Vector3(0f, RoomMultiplayerMenu.instance.Player.GetComponent<CharacterController>().height - 0.2f, 0f);
                RaycastHit hit;

                Physics.Raycast(anchorGo.transform.position + offset, posPlayer - (anchorGo.transform.position + offset), out hit, Mathf.Infinity);
                // Shows only when the ray's first hit belongs to an object whose root is tagged
                // Player, so any collider in between hides the marker.
                if (hit.collider && hit.collider.transform.root.CompareTag("Player"))
                {
                    gameObject.GetComponent<CanvasRenderer>().SetAlpha(255);
                    transform.position = Camera.main.WorldToScreenPoint(anchorGo.transform.position + offset);

                    // Children are shown and hidden together with the marker.
                    for (var i = 0; i < transform.childCount; i++)
                        transform.GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);

                    for (var i = 0; i < transform.childCount; i++)
                        transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);

                for (var i = 0; i < transform.childCount; i++)
                    transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            if (!anchorGo)
            {
                Destroy(gameObject);
                return;
            }

            if (CanBeSeenByCamera(anchorGo))
            {
                gameObject.GetComponent<CanvasRenderer>().SetAlpha(255);
                transform.position = Camera.main.WorldToScreenPoint(anchorGo.transform.position + offset);

                for (var i = 0; i < transform.childCount; i++)
                    transform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                gameObject.GetComponent<CanvasRenderer>().SetAlpha(0);

                for (var i = 0; i < transform.childCount; i++)
                    transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public bool CanBeSeenByCamera(GameObject obj)
    {
        if (Camera.main == null)
            return false;
        var frustumPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        // Tests the anchor's collider bounds against the frustum, so a partly visible object
        // counts as seen; the anchor needs a Collider.
        if (GeometryUtility.TestPlanesAABB(frustumPlanes, obj.GetComponent<Collider>().bounds))
            return true;
        return false;
    }
}
