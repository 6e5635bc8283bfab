/*
 * Unity component whose only data is one GameObject reference, GunModel.
 */
using System;
using UnityEngine;

[Serializable]
public class GunDropper : MonoBehaviour
{
    public GameObject GunModel;
}
