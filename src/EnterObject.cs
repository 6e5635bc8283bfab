/*
 * Lets the tagged Player enter and leave the object this script sits on by pressing Action while
 * standing inside its trigger. The trigger callbacks set nextToVehicle, and Update calls GetInOut
 * on the button press. GetInOut flips inVehicle, switches the vehicle camera and its audio
 * listener, sends VehicleOn or VehicleOff to Control, and turns the weapon holder's
 * RayWeaponsSelect off or back on. While inside, Update pins the player to the vehicle every frame
 * through AdjustPlayer. While outside, it keeps sending VehicleOff and, in Vehicle mode, slows the
 * rigidbody.
 */
using System;
using UnityEngine;

[Serializable]
public class EnterObject : MonoBehaviour
{
    /// <summary>
    /// Vehicle mode damps the rigidbody while it is empty; Mounted mode places the player beside
    /// the object on exit.
    /// </summary>
    public enter Mode;
    private bool inVehicle;
    private bool nextToVehicle;
    private GameObject Vehicle;
    private GameObject Player;
    private GameObject Weapons;
    public MonoBehaviour Control;
    public MonoBehaviour Look;
    private Camera MnCam;
    public Camera VehicleCam;
    
    public virtual void Start()
    {
        MnCam = Camera.main;
        Vehicle = this.transform.gameObject;
        // The vehicle camera starts off, so the main camera renders until the player enters.
        VehicleCam.camera.enabled = false;
        Control.SendMessage("VehicleOff");
        Player = GameObject.FindWithTag("Player");
        Weapons = GameObject.FindWithTag("Weapon Holder");
    }
    
    public virtual void Update()
    {
        // nextToVehicle is true only while the player's collider is in the trigger, so Action does
        // nothing from anywhere else.
        if (nextToVehicle && Input.GetButtonDown("Action"))
        {
            GetInOut();
        }
        if (inVehicle)
        {
            if (Look)
            {
                Look.enabled = true;
            }
            AdjustPlayer();
        }        else if (!inVehicle)
        {
            if (Mode == enter.Vehicle)
            {
                // Lerp with Time.deltaTime as its fraction removes that share of the remaining
                // speed each frame; at 60 fps about 1/60 goes each frame, so the empty vehicle
                // coasts to a stop.
                Vehicle.rigidbody.velocity = Vector3.Lerp(Vehicle.rigidbody.velocity, Vector3.zero, Time.deltaTime);
            }
            if (Look)
            {
                Look.enabled = false;
            }
            // VehicleOff is sent on every frame the player is out, not just once on exit.
            Control.SendMessage("VehicleOff");
        }
    }
    
    public virtual void OnTriggerStay(Collider collide)
    {
        if (Player == null)
        {
            return;
        }
        // Only the player's own collider counts; any other body in the trigger is ignored.
        if (collide == Player.collider)
        {
            nextToVehicle = true;
        }
    }
    
    public virtual void OnTriggerExit(Collider collide)
    {
        if (Player == null)
        {
            return;
        }
        if (collide == Player.collider)
        {
            nextToVehicle = false;
        }
    }
    
    public virtual void GetInOut()
    {
        if (!inVehicle)
        {
            inVehicle = true;
            VehicleCam.camera.enabled = true;
            ((AudioListener)VehicleCam.GetComponent(typeof(AudioListener))).enabled = true;
            Control.SendMessage("VehicleOn");
            ((RayWeaponsSelect)Weapons.GetComponent(typeof(RayWeaponsSelect))).deactivateWeapons();
            ((RayWeaponsSelect)Weapons.GetComponent(typeof(RayWeaponsSelect))).enabled = false;
            // Called at once so the player snaps to the vehicle on the same frame as entry.
            AdjustPlayer();
        }        else
        {
            inVehicle = false;
            ((RayWeaponsSelect)Weapons.GetComponent(typeof(RayWeaponsSelect))).enabled = true;
            ((RayWeaponsSelect)Weapons.GetComponent(typeof(RayWeaponsSelect))).activateLast();
            VehicleCam.camera.enabled = false;
            ((AudioListener)VehicleCam.GetComponent(typeof(AudioListener))).enabled = false;
            Control.SendMessage("VehicleOff");
            // Reposition re-enables the main camera's listener, which AdjustPlayer disabled while
            // riding.
            Reposition();
        }
    }
    
    public virtual void Reposition()
    {
        if (Player == null)
        {
            return;
        }
        if (Mode == enter.Mounted)
        {
            // Vector3.right is one world unit along +x, whatever way the vehicle faces.
            Player.transform.position = Vehicle.transform.position + Vector3.right;
            Player.transform.rotation = Quaternion.identity;
        }
        ((AudioListener)MnCam.GetComponent(typeof(AudioListener))).enabled = true;
    }
    
    public virtual void AdjustPlayer()
    {
        if (Player == null)
        {
            return;
        }
        Player.transform.position = Vehicle.transform.position;
        // Copying the local rotation keeps the main camera looking the same way as the vehicle
        // camera.
        MnCam.transform.localRotation = VehicleCam.transform.localRotation;
        ((AudioListener)MnCam.GetComponent(typeof(AudioListener))).enabled = false;
    }
    
    public virtual void Main()
    {
    }
}
