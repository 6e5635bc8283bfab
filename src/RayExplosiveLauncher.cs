/*
 * Throws rigidbody explosives from ThrowPos. Holding Fire1 charges Power and releasing it starts
 * Fire. Pressing X cycles the explosive type, and each type has its own ammo count. OnGUI draws a
 * power bar, the selected type and the ammo count. selectWeapon, deselectWeapon, Paused and
 * UnPause switch input handling through gunActive.
 */
using UnityEngine;
using System.Collections;

public class RayExplosiveLauncher : MonoBehaviour
{
    /// <summary>
    /// explosive and counts are parallel arrays indexed by selected, so counts needs at least as
    /// many entries as explosive.
    /// </summary>
    public Rigidbody[] explosive;
    private int selected;
    public int[] counts;
    private int count;

    public bool neverEmpty = false;
    public float ThrowRate = 0.5f;
    public float Speed;
    public float MinSpeed = 5.0f;

    public Transform ThrowPos;
    float Power;

    bool gunActive = true;
    bool throwing;
    
    public GunPoser Poser;

    public virtual void Awake()
    {
        Poser = (GunPoser)GetComponent(typeof(GunPoser));
        deselectWeapon();

        Power = MinSpeed;
        count = counts[selected];
    }

    public virtual void Update()
    {
        // count mirrors the selected type's ammo every frame, for Fire and the HUD.
        count = counts[selected];

        if (gunActive == true)
        {
            if (Input.GetButton("Fire1"))
            {
                // With MinSpeed 5, Power grows by 25 per second, so charging from 5 up to a Speed
                // of 30 takes about one second. The last step can overshoot Speed.
                if (throwing == false)
                    if (Power < Speed)
                        Power += MinSpeed * Time.deltaTime * 5;
            }
            else if (Input.GetButtonUp("Fire1"))
            {
                    if (throwing == false)
                        StartCoroutine(Fire(Power));
            }

            if (Input.GetKeyDown("x"))
            {
                // The index wraps around. With three types, pressing X at selected = 2 returns to 0.
                if (selected + 1 <= explosive.Length - 1)
                { selected += 1; }
                else if (selected + 1 > explosive.Length - 1) selected = 0;

            }

        }

    }

    public virtual IEnumerator Fire(float power)
    {
        if (count > 0)
        {
            throwing = true;
            Vector3 pos = ThrowPos.transform.position + new Vector3(0, 0, 0.01f);

            int thrown = selected;
            Rigidbody release = (Rigidbody)Instantiate(explosive[selected], pos, ThrowPos.transform.rotation);
            release.velocity = transform.forward * Power;
            // throwing stays true through the ThrowRate wait, which blocks both charging and
            // release. Ammo is only taken after the wait, from the type that was thrown.
            yield return new WaitForSeconds(ThrowRate);
            if (!neverEmpty)
                counts[thrown] = counts[thrown] - 1;


        }
        // Power resets to MinSpeed even when there was no ammo to throw.
        Power = MinSpeed;
        throwing = false;
    }

    public virtual IEnumerator selectWeapon()
    {
        gunActive = true;

        Poser.enabled = true;
        yield return new WaitForSeconds(0.2f);

        Component[] gos = GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer ua in gos)
        {
            ua.enabled = true;
        }

        gunActive = true;
    }

    public virtual void deselectWeapon()
    {
        gunActive = false;
        Poser.enabled = false;
        Component[] gos = GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer ua in gos)
        {
            ua.enabled = false;
        }
    }

    public virtual void Paused()
    {

        gunActive = false;
    }

    public virtual void UnPause()
    {
        gunActive = true;
    }
    public virtual void OnGUI()
    {
        GUI.skin = ViralGuiSkin.globalSkin;
        if (gunActive)
        {

            // The bar is Power × 2 pixels wide, so a Power of 20 gives 40 px. The type number is
            // shown starting from 1.
            GUI.Box(new Rect(Screen.width - 150, Screen.height - 60, Power * 2, 20), new GUIContent(""));


            GUI.Box(new Rect(Screen.width - 190, Screen.height - 60, 30, 20), new GUIContent("" + (selected + 1)));

            GUI.Box(new Rect(50, Screen.height - 30, 100, 20), new GUIContent(explosive[selected].name));

        }

        // The count box is drawn even while the weapon is inactive.
        GUI.Box(new Rect(Screen.width - 190, Screen.height - 24.5f, 100, 20), new GUIContent("Count:   " + count));
    }
}
