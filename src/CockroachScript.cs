/*
 * Runs a tappable roach that wanders between random points inside the camera bounds, then escapes
 * off one side and hides until MainScript schedules it again. Activate checks the first workshop
 * and the tutorial, rolls whether the birka object shows and resets the timers. Update drives
 * walking, pauses and the escape. Disactivate parks the roach off-screen and hands MainScript a
 * random wait in seconds. Kill only switches to the death animation; GiveMoney pays separately,
 * either through a money window when birka is shown or as flying coins.
 */
using UnityEngine;

public class CockroachScript : MonoBehaviour
{
    public GameObject birka;
    bool isBirka;
    [Header("Скорость движения")]
    public float speed = 10;
    [Header("Время передышки, с")]
    public float maxWaitTime = 1;
    [Header("Сколько бегает по экрану, с")]
    public float lifetime = 5;
    /// <summary>
    /// Seconds left before the roach stops picking new targets; Activate refills it from lifetime.
    /// </summary>
    float lifetimeTimer;
    [Header("Время ожидания перед выбеганием, м")]
    public float waitTimeInMinutesFrom = 5;
    public float waitTimeInMinutesTo = 10;
    bool canMove = true;
    bool runningOut = false;
    bool isDead = false;

    [Header("За какое время работы магазина денег дать, м")]
    public RoachSettingsPerWorkshop[] settingsPerWorkshop = new RoachSettingsPerWorkshop[9];

    MainScript main;
    Vector3 target;
    Bounds camBounds;
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        main = Camera.main.GetComponent<MainScript>();
        // These cached bounds are used for parking and the escape target; the wander step reads
        // fresh bounds each time.
        camBounds = main.GetCamBounds();
        target = transform.position;
        anim = GetComponentInChildren<Animator>();
        // Hides the roach and, through Disactivate, schedules its first run; main must be set
        // first because Disactivate uses it.
        Disactivate();
    }
    public void StartMove()
    {
        canMove = true;
    }

    public void Activate()
    {
        // With no first workshop, or while the tutorial blocks it, the roach hides again, which
        // also schedules the next attempt.
        if (!main.workshops[0].isBuyed || !TutorialScript.instance.isCanRoachRun())
        {
            Disactivate();
            return;
        }


        // The birka object shows only when this roll returns zero, using the settings entry for
        // the current bought count.
        isBirka = Random.Range(0, settingsPerWorkshop[MainScript.instance.BuyedWorkshopsCount() - 1].chanceRange) == 0;
        birka.SetActive(isBirka);
        Debug.Log("is Birka " + (isBirka ? "true" : "false"));
        lifetimeTimer = lifetime;
        // Re-enables tapping, which GiveMoney turns off after a birka payout.
        GetComponentInChildren<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        gameObject.SetActive(true);
        runningOut = false;
        isDead = false;
        StartMove();
    }

    public void Disactivate()
    {
        // Parks the roach one full camera width left of the view, so it stays out of sight until
        // the next run.
        transform.position = new Vector3(camBounds.min.x - camBounds.size.x, camBounds.min.y, transform.position.z);
        // Minutes become seconds: with the defaults of 5 and 10, the wait falls between 300 and
        // 600.
        main.RoachRunningOut(Random.Range(waitTimeInMinutesFrom, waitTimeInMinutesTo) * 60);
        gameObject.SetActive(false);
    }
    public void Kill()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.soundSet.coackroachKill);
        isDead = true;
    }
    public void GiveMoney()
    {
        // Clamp gets 0 as the value and count minus one as the lower bound. With three workshops
        // bought, 0 is below 2, so index 2 is used.
        var giveMoneyForIndex = Mathf.Clamp(0, MainScript.instance.BuyedWorkshopsCount() - 1, settingsPerWorkshop.Length - 1);
        Debug.Log("giveMoneyForIndex = " + giveMoneyForIndex);
        
        // Pays the income of giveMoneyTime minutes of shop work, converted to seconds.
        double money = main.GetMoneyInTime(60 * settingsPerWorkshop[giveMoneyForIndex].giveMoneyTime);
        if(isBirka)
        {
            main.OpenMoneyWindow(money);
            // Stops further taps so one roach cannot open the window twice.
            GetComponentInChildren<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        }
        else
        {
            // Coins fly from the roach to the money counter, with UpgradeMoney as the callback and
            // the amount as its value.
            MainScript.flyingElementsManager.CreateX(6, 0.05f, main, main.UpgradeMoney, money, transform.position, main.moneyText.transform, "+" + MathHelper.DoubleToBeautyText(money), MainScript.flyingElementsManager.coinSprite, 10, true);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Counts down even while pausing or dead, so pauses eat into the wander time.
        lifetimeTimer -= Time.deltaTime;
        if (!isDead)
        {
            if (canMove)
            {
                // Within one unit the target counts as reached.
                if (Vector3.Distance(transform.position, target) > 1)
                {
                    //Move
                    Vector3 diference = target - transform.position;
                    float rotationZ = Mathf.Atan2(diference.y, diference.x) * Mathf.Rad2Deg;
                    Quaternion newRot = Quaternion.AngleAxis(rotationZ, Vector3.forward);
                    // Turns gradually toward the target angle; the Translate below moves along
                    // local x, so the roach walks along its current heading.
                    transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * speed);

                    transform.Translate(Time.deltaTime * speed, 0, 0);
                    anim.SetBool("Move", true);
                }
                else
                {
                    anim.SetBool("Move", false);
                    //New target
                    if (lifetimeTimer > 0)
                    {
                        // Pauses for up to maxWaitTime seconds before StartMove lets it walk to
                        // the fresh random point.
                        canMove = false;
                        Invoke("StartMove", Random.Range(0f, maxWaitTime));
                        var currentBounds = main.GetCamBounds();
                        target = new Vector3(Random.Range(currentBounds.min.x, currentBounds.max.x), Random.Range(currentBounds.min.y, currentBounds.max.y), transform.position.z);
                    }
                    else
                    {
                        if (!runningOut)
                        {
                            // Once lifetime runs out, aims one camera width past the left or right
                            // edge at the current height; reaching that point on a later pass
                            // calls Disactivate.
                            target = new Vector3(Random.Range(0, 2) == 0 ? camBounds.min.x - camBounds.size.x : camBounds.max.x + camBounds.size.x, transform.position.y, transform.position.z);
                            runningOut = true;
                        }
                        else
                        {
                            Disactivate();
                        }
                    }
                }
            }
        }
        else
        {
            // Set every frame while dead.
            anim.SetTrigger("Dead");
        }
    }
}
