/*
 * Moves a character through its CharacterController each frame and applies its own gravity. For
 * the player it reads the on-screen ETCJoystick, turns toward the stick heading offset by the main
 * camera's yaw, moves forward at a speed set by stick deflection, and lets the main camera drift
 * with that motion. For enemies it eases toward a direction that other code sets through Move and
 * clears with Stop. Vertical speed is held separately in fallvelocity, which Jump raises and
 * Update pulls down while the ground check fails.
 */
using UnityEngine;

[RequireComponent (typeof (CharacterController))]
public class CharacterMotor : MonoBehaviour{

    //PUBLIC VARIABLES
    //COMPONENTS
    [HideInInspector]
    public CharacterController controller;
    private ETCJoystick easyTouch;
    private CharacterSystem CharSystem;
    Quaternion wanted_rotation;
    /// <summary>
    /// Camera yaw minus 90 degrees, captured once in Start and subtracted from each stick heading.
    /// </summary>
    private float cameraRotationY;
    [HideInInspector]
    public float currentSpeed;
    Vector3 originalCamPos;
    [HideInInspector]
    public bool isAttacking;
    [HideInInspector]
    public bool immobolizePlayer;
    float GravityMult = 1;
    /// <summary>
    /// Rate for easing moveDirection toward its target; higher values change velocity faster.
    /// </summary>
    float Slip = 10;
    [HideInInspector]
    public float CharacterWalkingSpeed=5.5f;
    [HideInInspector]
    public float DefaultCharacterWalkingSpeed = 5.5f;
    float cameraMoveBoundriesMulti=0.2f;
    float cameraMoveZoomSpeed=2;

    // PRIVATE VARIABLES
    [HideInInspector]
    bool isEnemy = true;
    float fallvelocity;
    Vector3 moveDirection = Vector3.zero;
    Vector3 targetDirection = Vector3.zero;
    /// <summary>
    /// Flips both stick axes before they become a heading.
    /// </summary>
    int ReverseControls = -1;
    bool isGrounded;
    float DistanceToGround=0.1f;


    void Awake()
    {
        controller = GetComponent<CharacterController>();
    }

    // Use this for initialization
    void Start () 
    {
        DefaultCharacterWalkingSpeed = CharacterWalkingSpeed;
        easyTouch = GameObject.FindObjectOfType<ETCJoystick>();
        // Requires CharacterStats on the same object; isEnemy picks the enemy or player branch of
        // Update.
        isEnemy = GetComponent<CharacterStats>().isEnemy;
        CharSystem = GetComponent<CharacterSystem>();
        wanted_rotation = Quaternion.identity;

        if (collider)
        {
            // Half the collider's height, used as the ray length in GroundChecking.
            DistanceToGround = collider.bounds.extents.y;
        }


        cameraRotationY = Camera.main.transform.localEulerAngles.y-90;

        originalCamPos = Camera.main.transform.localPosition;
    }

    public void MoveWhileAttacking(int direction, float moveStepSpeed)
    {
        // Steps along the current facing, and the sign of direction picks forward or back. The
        // vertical part is replaced by fallvelocity, so gravity still applies during attacks.
        Vector3 movement = new Vector3(transform.forward.x, currentSpeed / 5, transform.forward.z) * (moveStepSpeed*direction);
        moveDirection = Vector3.Lerp(moveDirection, movement, Time.deltaTime * Slip);
        moveDirection.y = fallvelocity;
        if (controller.enabled)
        {
            controller.Move(moveDirection * Time.deltaTime);
        }
    }
    
    void MoveWithCharacterAxis(float AxisX, float AxisY)
    {
        targetDirection = new Vector3(AxisX * CharacterWalkingSpeed * ReverseControls,0, AxisY * CharacterWalkingSpeed * ReverseControls);
        // Reached only when an axis is nonzero, so the direction is never zero.
        wanted_rotation = Quaternion.LookRotation(targetDirection);
        wanted_rotation.eulerAngles = new Vector3(wanted_rotation.eulerAngles.x, wanted_rotation.eulerAngles.y-cameraRotationY, wanted_rotation.eulerAngles.z);
        // Turns at most 2000 degrees per second toward the heading.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, wanted_rotation, 2000 * Time.deltaTime);

    }

    void MoveWithCharacterKeyPresses(float AxisX, float AxisY)
    {
        targetDirection = new Vector3(AxisX * CharacterWalkingSpeed * ReverseControls, 0, AxisY * CharacterWalkingSpeed * ReverseControls);
        wanted_rotation = Quaternion.LookRotation(targetDirection);
        // Same as MoveWithCharacterAxis but turns a further 27 degrees.
        wanted_rotation.eulerAngles = new Vector3(wanted_rotation.eulerAngles.x, wanted_rotation.eulerAngles.y - cameraRotationY + 27, wanted_rotation.eulerAngles.z);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, wanted_rotation, 2000 * Time.deltaTime);
    }


	// Update is called once per frame
	void Update () 
    {
        isGrounded = GroundChecking();
        if(!isEnemy)
        {
            if (!immobolizePlayer)
            {
                if (!GameSettings._DisableJoystick && !GameSettings._GameOver && !CharSystem.Stunned)
                {
                    if (easyTouch.axisX.axisValue != 0 || easyTouch.axisY.axisValue != 0)
                        MoveWithCharacterAxis(easyTouch.axisX.axisValue, easyTouch.axisY.axisValue);
                    else
                        targetDirection = Vector3.zero;

                    // Speed is the sum of the absolute heading components, capped at the walking
                    // speed. Stick (0.6, 0.8) at 5.5 gives 3.3 + 4.4 = 7.7, clamped to 5.5; while
                    // attacking it drops to 2.2.
                    currentSpeed = Mathf.Clamp(Mathf.Abs(targetDirection.x) + Mathf.Abs(targetDirection.z), 0, CharacterWalkingSpeed);

                    if (isAttacking)
                        currentSpeed = currentSpeed / 2.5f;
                }
                else
                {
                    // While input is blocked, the stick values are cleared along with the speed.
                    easyTouch.axisX.axisValue = 0;
                    easyTouch.axisY.axisValue = 0;
                    currentSpeed = 0;
                }

                // Motion always follows the current facing, and the stick only sets speed and
                // rotation. The y part matters only for the camera offset, because moveDirection.y
                // is replaced by fallvelocity before the move.
                Vector3 movement = new Vector3(transform.forward.x, currentSpeed / 5, transform.forward.z) * currentSpeed;
                moveDirection = Vector3.Lerp(moveDirection, movement, Time.deltaTime * Slip);

                // The camera eases toward its start position plus 0.2 times the motion and an
                // extra forward push of speed/5, and settles back when the character is idle.
                Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, originalCamPos + new Vector3(movement.x, movement.y, movement.z + (currentSpeed / 5)) * cameraMoveBoundriesMulti, cameraMoveZoomSpeed * Time.deltaTime);

            }
            else
            {
                moveDirection = Vector3.zero;
                Camera.main.transform.localPosition = Vector3.Lerp(Camera.main.transform.localPosition, originalCamPos + new Vector3(0, 0, currentSpeed / 5) * cameraMoveBoundriesMulti, cameraMoveZoomSpeed * Time.deltaTime);
            }
            // Vertical speed comes from fallvelocity, not from the eased direction.
            moveDirection.y = fallvelocity;
            if (controller.enabled)
            {
                controller.Move(moveDirection * Time.deltaTime);
            }

        }
        else
        {
            if(controller.enabled)
            {
                // Enemies ease toward the direction passed to Move; Stop zeroes both vectors so
                // they halt at once.
                moveDirection = Vector3.Lerp(moveDirection, targetDirection, Time.deltaTime * Slip);
                moveDirection.y = fallvelocity;
                controller.Move(moveDirection * Time.deltaTime);
            }
        }

        if (!isGrounded){
            // Gravity pulls at 90 units per second squared while the ground check fails.
            fallvelocity -= 90 * GravityMult * Time.deltaTime;
        }
        else if (controller.isGrounded)
        {
            // Landed: a later fall starts again from rest.
            fallvelocity = 0;
        }
    }

    /// <summary>
    /// Starts a jump only when the last Update found ground; Update then pulls the speed back down.
    /// </summary>
    public void Jump(float jumpSpeed)
    {
        if(isGrounded)
            fallvelocity = jumpSpeed;

    }

    public void Move(Vector3 dir)
    {
        if(controller)
            targetDirection = dir;
    }

    public void Stop()
    {
        moveDirection = Vector3.zero;
        targetDirection = Vector3.zero;
    }

    /// <summary>
    /// Grounded if the controller reports it or a downward ray from the collider's center reaches
    /// half its height plus 0.1. Without a collider it returns false.
    /// </summary>
    public bool GroundChecking()
    {
        if (collider)
        {
            if (controller.isGrounded)
            {
                return true;
            }
            RaycastHit hit;
            if (Physics.Raycast(collider.bounds.center, -Vector3.up, out hit, DistanceToGround + 0.1f))
            {
                return true;
            }
        }
        return false;
    }
}
