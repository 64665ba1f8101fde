/*
 * Shows one pooled coin or text label that either flies to a target transform or floats up and
 * fades where it spawned. Create resets and shows the element, and Update moves it each frame. Off
 * runs the stored callback once with the stored amount and hides the object for reuse. A targeted
 * element calls Off when it gets within minDistance; an untargeted one calls it when its fade ends
 * or lifeTime passes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FlyingElement : MonoBehaviour
{
    public delegate void UpgradeSmth(double count);
    public Transform target;
    public TextMeshPro justText;
    public TextMeshPro text;
    public float moveSpeed = 10;
    public float nonTargetMoveSpeed = 1;
    float distToTarget;
    float fullDistance;
    public float minDistance = 1;
    public float lifeTime = 1;
    public SpriteRenderer im;
    MaskableGraphic[] renderers;
    UpgradeSmth upgrade;
    double upgradeCount;
    MainScript main;

    Vector3 scale;
    private void Awake()
    {
        // Caches the children's UI graphics and the prefab scale, which Create restores. Both
        // texts go on the sprite's sorting layer so they draw with it.
        renderers = transform.GetComponentsInChildren<MaskableGraphic>();
        scale = transform.localScale;
        justText.GetComponent<Renderer>().sortingLayerName = im.sortingLayerName;
        text.GetComponent<Renderer>().sortingLayerName = im.sortingLayerName;
    }
    float rand;
    // Start is called before the first frame update
    void Start()
    {

    }

    public void Create(bool isJustText, MainScript main_, UpgradeSmth upgrade_, double upgradeCount_, Vector3 pos, Transform target_, string str, Sprite sp, int order)
    {
        main = main_;
        target = target_;
        // While blackBack is showing, untargeted elements are dropped: the object stays inactive
        // and no callback is stored.
        if (main.blackBack.activeSelf)
        {
            if(target == null)
            {
                return;
            }
        }
        gameObject.SetActive(true);
        transform.localScale = scale;
        transform.position = main.worldToUISpace(pos);
        if (target != null)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, target.position.z);
            // Only vertical distance is measured; Update reduces it by vertical progress to scale
            // the wobble and the shrink.
            distToTarget = Mathf.Abs(target.position.y - transform.position.y);
            fullDistance = distToTarget;
            transform.SetParent(Camera.main.transform);
        }
        else
        {
            transform.SetParent(null);
        }

        if (isJustText)
        {
            text.transform.parent.gameObject.SetActive(false);
            justText.gameObject.SetActive(true);
            justText.text = str;
        }
        else
        {   
            text.transform.parent.gameObject.SetActive(true);
            justText.gameObject.SetActive(false);
            text.text = str;
        }
        upgrade = upgrade_;
        upgradeCount = upgradeCount_;
        // Random phase, so coins spawned together wobble out of step.
        rand = Random.Range(0, 100);
        if (sp != null)
        {
            im.sprite = sp;
            im.enabled = true;
        }
        else
        {
            im.enabled = false;
        }
        if (target == null)
        {
            // Untargeted elements also end after lifeTime.
            Invoke("Off", lifeTime);
        }
        // Restores the full opacity that an earlier fade may have lowered.
        im.color = new Color(1, 1, 1, 1);

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].color = im.color;
        }
        im.sortingOrder = order;
        justText.sortingOrder = order;
        text.sortingOrder = order;
    }

    public void Off()
    {
        // The callback is cleared after one call, so whether the Invoke timer or the fade-out
        // reaches Off, the amount is paid only once; the other one's timer is cancelled so that it
        // cannot end the element after the pool has reused it.
        CancelInvoke("Off");
        if (upgrade != null)
        {
            upgrade(upgradeCount);
            upgrade = null;
        }
        target = null;
        gameObject.SetActive(false);
    }
    void Update()
    {
        if (target != null)
        {
            var lastPos = transform.position;
            var sin = Mathf.Sin(distToTarget / 2 + rand);
            
            var distCof = (distToTarget / fullDistance);
            
            // Moves at moveSpeed toward the target, plus a sideways sine wobble scaled by the
            // remaining distance. Screen.width / 50 is integer division, so a 1080-pixel screen
            // gives 21 and a wobble of up to about 0.05 units per frame at the start.
            transform.Translate((target.position - transform.position).normalized * moveSpeed * Time.deltaTime + Vector3.right * sin / (Screen.width / 50) * distCof);
            distToTarget -= Mathf.Abs(lastPos.y - transform.position.y);
            distToTarget = Mathf.Clamp(distToTarget, 0, fullDistance);
            float lerpBorder = 0.5f;
            if (distCof < lerpBorder)
            {
                // In the last half of the distance the element shrinks from full to half scale:
                // with a quarter of the distance left, t is 0.5 and the scale is 0.75.
                transform.localScale = Mathf.Lerp(.5f, 1, distToTarget / (fullDistance * lerpBorder)) * scale;
            }
            float distToTargetCurr = Vector3.Distance(transform.position, target.position);
            if (distToTargetCurr <= minDistance)
            {
                // On arrival, the target plays its Effect animation if it has an Animator.
                var animController = target.GetComponentInChildren<Animator>();
                if(animController != null)
                {
                    animController.SetTrigger("Effect");
                }
                Off();
            }
        }
        else
        {

            // The first child graphic's alpha decides when fading is over, so at least one such
            // child must exist.
            if (renderers[0].color.a > 0)
            {
                transform.Translate(Vector3.up * Time.deltaTime * nonTargetMoveSpeed);
                // Alpha falls by 1/lifeTime per second, so with lifeTime 1 a full fade takes one
                // second.
                im.color = new Color(im.color.r, im.color.g, im.color.b, im.color.a - (1 / lifeTime) * Time.deltaTime);
                justText.color = im.color;
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].color = im.color;
                }
            }
            else
            {
                Off();
            }
        }
    }
}
