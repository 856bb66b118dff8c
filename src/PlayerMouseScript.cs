using UnityEngine;
using System.Collections;

/// <summary>
/// The player character. GameMainScript passes the touch buttons in through the static flags each
/// frame; movement goes through the Rigidbody, with this script's own gravity, since the body
/// itself only moves by its velocity. What pushes (springs, fans, belts) add to the body's velocity
/// stays with him; on the ground their sideways part dies away.
/// </summary>
public class PlayerMouseScript : MonoBehaviour
{
	public static bool leftPressed;
	public static bool rightPressed;
	public static bool upPressed;
	/// <summary>
	/// Set by GameMainScript when the jump touch ends; every jump clears it, so the jump button
	/// must be let go before a wall jump.
	/// </summary>
	public static bool wallJumpAvailable;

	public GameMainScript mainScript;
	public Transform smokeParticle;

	public bool immortalActive;
	public bool currentlyDashing;
	public bool checkpointReached;
	public Vector3 checkpointPosition;

	public float moveSpeed = 6.0f;
	public float jumpSpeed = 10.0f;
	public float wallJumpSpeed = 6.0f;
	public float gravity = 25.0f;
	public float maxFallSpeed = -20.0f;
	public float dashSpeed = 15.0f;
	public float dashDuration = 0.3f;
	public float bounceSpeed = 8.0f;
	public float killDelay = 1.0f;
	public float walkOffSpeed = 4.0f;
	public float groundDistance = 0.6f;	// ray length from the centre that still counts as standing
	public float wallDistance = 0.6f;	// ray length from the centre that still counts as touching a wall
	public float groundFriction = 10.0f;	// how fast a pushed sideways speed dies away on the ground, per second

	private bool alive = true;
	private bool finished;
	private bool walkingOff;
	private float horizontalLockUntil;
	private float ownSpeed;	// the sideways speed that the buttons, a dash or a wall jump gave

	void FixedUpdate ()
	{
		if (!alive || finished)
			return;

		Vector3 velocity = rigidbody.velocity;
		RaycastHit hit;
		bool grounded = Solid(Vector3.down, groundDistance, out hit) && velocity.y <= 0;

		float pushed = velocity.x - ownSpeed;
		if (grounded)
			pushed *= 1 - groundFriction * Time.deltaTime;

		// A dash or a wall jump holds its sideways speed for a moment.
		if (Time.time >= horizontalLockUntil) {
			if (leftPressed)
				ownSpeed = -moveSpeed;
			else if (rightPressed)
				ownSpeed = moveSpeed;
			else
				ownSpeed = 0;
		}
		velocity.x = ownSpeed + pushed;

		if (grounded) {
			velocity.y = 0;
			transform.position = new Vector3(transform.position.x, hit.point.y + 0.5f, transform.position.z);
		}

		if (upPressed) {
			if (grounded) {
				velocity.y = jumpSpeed;
				wallJumpAvailable = false;
			}
			else if (wallJumpAvailable) {
				// Jump up and away from the wall beside the player.
				float away = Solid(Vector3.left, wallDistance, out hit) ? 1 : Solid(Vector3.right, wallDistance, out hit) ? -1 : 0;
				if (away != 0) {
					ownSpeed = away * wallJumpSpeed;
					velocity = new Vector3(ownSpeed, jumpSpeed, velocity.z);
					horizontalLockUntil = Time.time + 0.2f;
					wallJumpAvailable = false;
				}
			}
		}

		if (!grounded && velocity.y > maxFallSpeed)
			velocity.y = Mathf.Max(velocity.y - gravity * Time.deltaTime, maxFallSpeed);

		rigidbody.velocity = velocity;
	}

	// A solid (non-trigger) box within distance on that side.
	bool Solid(Vector3 direction, float distance, out RaycastHit hit)
	{
		return Physics.Raycast(transform.position, direction, out hit) && !hit.collider.isTrigger && hit.distance <= distance;
	}

	void Update ()
	{
		if (walkingOff)
			transform.Translate(Vector3.right * walkOffSpeed * Time.deltaTime, Space.World);
	}

	public void DashLeft ()
	{
		Dash(-1);
	}

	public void DashRight ()
	{
		Dash(1);
	}

	void Dash (int direction)
	{
		// Taps while paused start no dash.
		if (!alive || finished || mainScript.gamePaused)
			return;

		ownSpeed = direction * dashSpeed;
		rigidbody.velocity = new Vector3(ownSpeed, rigidbody.velocity.y, rigidbody.velocity.z);
		horizontalLockUntil = Time.time + dashDuration;
		StopCoroutine("EndDash");
		StartCoroutine("EndDash");
	}

	IEnumerator EndDash ()
	{
		currentlyDashing = true;
		yield return new WaitForSeconds(dashDuration);
		currentlyDashing = false;
	}

	public void EnemyBounce ()
	{
		if (alive)
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, bounceSpeed, rigidbody.velocity.z);
	}

	public void EmitSmoke ()
	{
		Instantiate(smokeParticle, transform.position, transform.rotation);
	}

	public void KillPlayer ()
	{
		KillPlayer(killDelay);
	}

	/// <summary>
	/// Kills once; ignored while dead or after the finish. After the delay the player comes back at
	/// the last checkpoint, or without one the level shows game over and restarts.
	/// </summary>
	public void KillPlayer (float delay)
	{
		if (!alive || finished)
			return;

		alive = false;
		mainScript.KillPlayerFlurry();
		rigidbody.velocity = Vector3.zero;
		ownSpeed = 0;
		mainScript.StopCameraFollow();
		StartCoroutine(Respawn(delay));
	}

	IEnumerator Respawn (float delay)
	{
		yield return new WaitForSeconds(delay);

		if (checkpointReached) {
			transform.position = checkpointPosition;
			rigidbody.velocity = Vector3.zero;
			alive = true;
			mainScript.StartCameraFollow();
		}
		else {
			mainScript.ShowGameOver();
		}
	}

	public void PlayerFinishedLevel ()
	{
		finished = true;
		rigidbody.velocity = Vector3.zero;
		mainScript.levelFinished = true;
	}

	public void WalkOffScreen ()
	{
		mainScript.StopCameraFollow();
		walkingOff = true;
	}

	public void RemovePlayerAndShowStats ()
	{
		gameObject.SetActive(false);
		mainScript.ShowEndLevel();
	}
}
