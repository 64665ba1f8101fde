/*
 * Runs one customer in a looping queue kept in main.manPool. It walks left to the waiting point,
 * buys a balloon when MainScript allows, picks the balloon up further along, then walks off and
 * deactivates. Each character follows the previous one in the pool with a gap of half its own
 * width. Once it is more than its collider width left of its start, it asks MainScript to activate
 * the next one. Create must run before the first Update, since ID and the start and end positions
 * come from it.
 */
using GameCore.Localization;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CharacterScript : Person {
	/// <summary>
	/// Upper bound for the random pause, which both delays StartMove and serves as the countdown
	/// before buying.
	/// </summary>
	public float waitTime = 2f;
	public Renderer rend;
	float stupidWait;

	bool isBuy;
	bool isGet;

	public GameObject baloon;
	public SpriteRenderer baloonSprite;

	public Transform ropeEnd;
	public RopeScript rope;

	int ID;

	bool activateNext;

	AnimatorStateInfo savedAnimatorStateInfo;

	public void Create(Vector3 startPos, int ID_, float moveTo_, float preStartTime_, bool instant = false) {
		ID = ID_;
		start = startPos;
		moveTo = new Vector3(moveTo_, transform.position.y, transform.position.z);
		// Only the first character, or one created with instant set, appears now; the rest start
		// inactive.
		if (ID == 0 || instant) {
			Reset ();
		} else {
			gameObject.SetActive (false);
		}

	}

	public bool IsGone() {
		// True once the character is left of its start by more than its collider width.
		return transform.position.x < (start.x - coll.bounds.size.x);


	}

	public void Reset(){
		// When prepare is set, the current position is kept instead of jumping back to start.
		if (!prepare) {
			transform.position = start;
		}
		int textureId = Random.Range (0, ParamsManager.CharSet ().scins.Length);
		Sprite previus = ((GetPrevChar ().rend as SpriteRenderer).sprite);
		Sprite sprite = ParamsManager.CharSet ().scins [textureId];
		// Avoids wearing the same skin as the previous character by stepping to the next index and
		// wrapping at the end. With 4 skins, a repeat at index 3 becomes index 0; with one skin
		// the repeat stays.
		if (previus == sprite) {
			textureId++;
			if (textureId >= ParamsManager.CharSet ().scins.Length) {
				textureId = 0;
			}
			sprite = ParamsManager.CharSet ().scins [textureId];
		}

		(rend as SpriteRenderer).sprite = sprite;

		spriteSheetAnimator.Reset ();
		
		isBuy = false;
		isGet = false;
		canMove = false;

		activateNext = false;
		gameObject.SetActive (true);
		baloon.SetActive(false);
		rope.gameObject.SetActive(false);
		coll.enabled = true;
		// Stands the character on the ground: its y puts the collider's lower edge on the ground's
		// top.
		transform.position = new Vector3 (transform.position.x, ground.bounds.max.y + coll.bounds.extents.y, transform.position.z);
		spriteSheetAnimator.SetAnim ("Idle");
		// The same random delay schedules StartMove and later serves as the countdown at the
		// waiting point.
		stupidWait = Random.Range (0, waitTime);
		Invoke ("StartMove", stupidWait);
	}

	public CharacterScript GetPrevChar() {
		// The pool is a ring, so ID 0 follows the last entry.
		return main.manPool [ID - 1 >= 0 ? ID - 1 : main.manPool.Count - 1];
	}

	void OnEnable() {
		if (anim != null) {
			spriteSheetAnimator.Reset ();
			spriteSheetAnimator.SetAnim("Idle");
			// Resumes the saved Animator state using only the fraction of normalizedTime, so a
			// state saved at 2.37 resumes at 0.37 of its cycle.
			anim.Play (savedAnimatorStateInfo.fullPathHash, 0, savedAnimatorStateInfo.normalizedTime - (int) savedAnimatorStateInfo.normalizedTime);
		}
	}

	


	void Update() {
		// Set every frame and overridden below wherever the character stands still.
		spriteSheetAnimator.SetAnim ("Move");
		CharacterScript prevChar = GetPrevChar ();
		// The character is free to move when the previous one is inactive, is ahead of it by more
		// than half this renderer's width (they walk toward smaller x), or is behind it to the
		// right.
		if (prevChar.gameObject.activeSelf == false || (transform.position.x - prevChar.transform.position.x > rend.bounds.size.x / 2f || prevChar.transform.position.x > transform.position.x)) {
			canMove = true;
		} else {
			canMove = false;

		}
		if (canMove) {
			if (!activateNext && IsGone ()) {
				// Retried every frame until ActivateNextChar returns true, and not called again
				// during this pass.
				activateNext = main.ActivateNextChar (ID);
			}
			if (!isBuy) {
				// Walks left until reaching waitPos, then idles.
				if (MainScript.waitPos.transform.position.x < transform.position.x) {
					transform.Translate (Vector3.left * moveSpeed * Time.deltaTime);
				} else {
					spriteSheetAnimator.SetAnim("Idle");
					// Buying waits for MainScript's permission and then for stupidWait to run out,
					// and it happens once per pass.
					if (main.IsCanBuyBaloon ()) {
						if (stupidWait < 0) {
							main.BuyBaloon ();
							isBuy = true;
						} else {
							stupidWait -= Time.deltaTime;
						}
					}
				}
			} else {

				if (!isGet) {
					if (main != null) {
						// Once past getBaloonPoint, the balloon is requested each frame until
						// GetBaloon returns a sprite. workshopIndex comes back through ref and
						// places the rope end on that workshop's animal.
						if (MainScript.getBaloonPoint.transform.position.x > transform.position.x) {
							int workshopIndex = 0;
							var sprite = main.GetBaloon (ref workshopIndex);
							if (sprite != null) {
								baloonSprite.sprite = sprite;
								baloon.SetActive(true);
								rope.gameObject.SetActive(true);
								isGet = true;
								anim.SetTrigger("GetBaloon");
								// The collider is switched off once the balloon is taken.
								coll.enabled = false;
								ropeEnd.localPosition = main.workshops [workshopIndex].SampleAnimalAssPos ();
							}
						}
					}
				} else {
					// Saved each frame while carrying a balloon, so OnEnable can restore the pose
					// after a reactivation.
					savedAnimatorStateInfo = anim.GetCurrentAnimatorStateInfo (0);
				}


				// Carries on left to moveTo, then deactivates until Reset brings it back.
				if (moveTo.x < transform.position.x) {
					transform.Translate (Vector3.left * moveSpeed * Time.deltaTime);
				} else {
					gameObject.SetActive (false);
				
				}
			}
		} else {
			spriteSheetAnimator.SetAnim("Idle");
		}


		// The Idle flag is set only when the character holds no balloon and is blocked.
		anim.SetBool ("Idle", !isGet && !canMove);

	}
}
