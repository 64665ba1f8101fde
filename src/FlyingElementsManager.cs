/*
 * Spawns reward icons and texts that fly across the canvas, reusing a pool of FlyingElement
 * objects. Start fills the pool with ten inactive copies. Create hands the next slot its
 * parameters. CreateX spreads one reward over several elements that a coroutine releases one at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingElementsManager : MonoBehaviour {

    public Canvas canvas;
    private int poolIndex = 0;

    public GameObject flyingPrefab;

    public Sprite coinSprite;
    public Sprite dimondSprite;
    public Sprite plusSprite;

    const int flyingPoolSize = 10;
    List<FlyingElement> flyingElementsPool = new List<FlyingElement>();



	void Start () {

		
        for (int i = 0; i < flyingPoolSize; ++i) {

            flyingElementsPool.Add( Instantiate(flyingPrefab).GetComponent<FlyingElement>());
            flyingElementsPool[i].gameObject.SetActive( false);

        }

	}

    delegate void CreateDelegate();



    /// <summary>
    /// Each of the count elements carries the truncated share, so 1000 over 3 gives 333 apiece and
    /// the remainder is not passed on. The optional number text shows the full amount one unit
    /// above pos.
    /// </summary>
    public void CreateX(int count, float time, MainScript main, FlyingElement.UpgradeSmth upgrade, double upgradeCount, Vector3 pos, Transform target_ , string str, Sprite sp, int order, bool showNumber = false) {

        Debug.Log("Add flying money count of "+ count);

        AudioManager.instance.PlaySound(AudioManager.instance.soundSet.flyingCoins);

        if (showNumber) {
            MainScript.flyingElementsManager.Create(false, main, null, 0, pos + Vector3.up, null, "+" + MathHelper.DoubleToBeautyText(upgradeCount), null, order+1);
        }

        CreateDelegate createDelegate = () => {

            Create(false, main, upgrade, System.Math.Truncate( upgradeCount / count) , pos, target_, string.Empty, sp, order);

        };

        // Starting a coroutine by name accepts a single argument, so count, delay and the spawn
        // delegate travel together in an object array.
        StartCoroutine("CreateXCorutine", new object[] { count ,time, createDelegate});

    }

    private IEnumerator CreateXCorutine(object[] parms) {

        int count = (int)parms[0];
        float time = (float)parms[1];
        CreateDelegate createDelegate = (CreateDelegate)parms[2];

        for (int i = 0; i < count; ++i) {

            createDelegate();

            yield return new WaitForSeconds(time);

        }

        yield break;

    }


    public void Create( bool isJustText, MainScript main, FlyingElement.UpgradeSmth upgrade, double upgradeCount, Vector3 pos, Transform target_ , string str, Sprite sp, int order) {
        // Calls made before Start has filled the pool are ignored.
        if (flyingElementsPool.Count == 0) return;

        // If the round-robin slot is still flying, the pool grows by one fresh instance, and that
        // instance is used now.
        if (flyingElementsPool[poolIndex].gameObject.activeSelf) {
            flyingElementsPool.Add(Instantiate(flyingPrefab).GetComponent<FlyingElement>());
            poolIndex = flyingElementsPool.Count - 1;
        }

        flyingElementsPool[poolIndex].Create(isJustText, main, upgrade, upgradeCount, pos, target_, str, sp, order);

        poolIndex += 1;
        if (poolIndex >= flyingElementsPool.Count) {
            poolIndex = 0;
        }


    }



}
