using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class LadderPlayer : MonoBehaviour
{
    // Ladder reference
    private Ladder currentLadder;

    // Latching status
    private bool latchedToLadder;
    private bool inLandingPad;
    private GameObject mainCamera;
    private CharacterController controller;
    private bool trigger;

    // Fine tuning
    public float climbSpeed = 6f;
    public float climbDownThreshold = -0.4f;

    // Movement vectors
    private Vector3 climbDirection = Vector3.zero;
    private Vector3 lateralMove = Vector3.zero;
    private Vector3 ladderMovement = Vector3.zero;

    void Start()
    {
        // Main Camera reference
        mainCamera = Camera.main.gameObject;

        // We'll need this
        controller = GetComponent<CharacterController>();
    }

    public void LatchLadder(Ladder latchedLadder)
    {
        // Attach to ladder
        currentLadder = latchedLadder;
        latchedToLadder = true;
        climbDirection = currentLadder.ClimbDirection();

        // Send message to player's stuff that we're on a ladder
        gameObject.SendMessage("OnLadder", null, SendMessageOptions.RequireReceiver);

        trigger = true;
    }

    // Jump off ladder
    void UnlatchLadder()
    {
        latchedToLadder = false;
        currentLadder = null;
        trigger = false;

        // Send message to player's stuff that we're off of the ladder
        gameObject.SendMessage("OffLadder", ladderMovement, SendMessageOptions.RequireReceiver);
    }


    void FixedUpdate()
    {
        // Latch movement vs. platformer movement
        if (!latchedToLadder)
        {
            return;
        }

        if (trigger)
        {
            RaycastCheck();
        }

        // Jump off ladder?
        if (CFInput.GetKey(KeyCode.Space))
        {
            UnlatchLadder();
        }

        // Movement is straightforward
        Vector3 vertical = climbDirection.normalized;

        // Take input
        vertical *= CFInput.GetAxis("Vertical");

        // Go down?
        vertical *= Camera.main.transform.forward.y > climbDownThreshold ? 1 : -1;

        // Allow slight lateral movement
        if (inLandingPad)
        {
            // Omnidirectional
            lateralMove = new Vector3(CFInput.GetAxis("Horizontal"), 0,
                                      CFInput.GetAxis("Vertical"));
        }
        else
        {
            // Ladder-relative
            lateralMove = new Vector3(CFInput.GetAxis("Horizontal"), 0, 0);
        }
        lateralMove = transform.TransformDirection(lateralMove);

        // Linear combination
        ladderMovement = vertical + lateralMove;

        // Move player
        controller.Move(ladderMovement * climbSpeed * Time.deltaTime);
    }

    void RaycastCheck()
    {
        RaycastHit hit;
        Vector3 p1 = transform.position + controller.center + Vector3.up * (-controller.height * 0.5F);
        Vector3 p2 = p1 + Vector3.up * controller.height;

        if(!Physics.CapsuleCast(p1, p2, controller.radius, transform.forward, out hit, controller.radius))
        {
            UnlatchLadder();
        }
    }
}
