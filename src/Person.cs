/*
 * Base for characters that walk toward a target. Awake caches the animator, sprite-sheet animator,
 * collider, MainScript and the collider of the object tagged Ground. Movement stays off until
 * StartMove.
 */
using UnityEngine;

public class Person : MonoBehaviour {

    [Header("Куда двигаться")]
    protected Vector3 moveTo;

    public Transform target;

    [Header("Стартовая позиция")]
    public Vector3 start;

    [HideInInspector]
    public MainScript main;

    protected Animator anim;

    protected SpriteSheetAnimatorScript spriteSheetAnimator;

    protected Collider2D coll;

    protected bool canMove;

    protected Collider2D ground;

    [Header("Скорость движения")]
    public float moveSpeed = 2.0f;

    protected bool prepare = true;

    // Use this for initialization
    void Awake () {

        anim = GetComponentInChildren<Animator>();

        main = Camera.main.GetComponent<MainScript>();
        spriteSheetAnimator = GetComponentInChildren<SpriteSheetAnimatorScript>();
        coll = GetComponent<Collider2D>();

        ground = GameObject.FindGameObjectWithTag("Ground").GetComponent<BoxCollider2D>();

        if (ground == null) {
            Debug.Log("Can't find ground");
        }

        canMove = false;
	}

    public void StartMove() {

        // StartMove clears prepare, enables movement and activates the object, so it also works on
        // a character that was hidden.
        prepare = false;
        canMove = true;
        gameObject.SetActive(true);
    }
	
}
