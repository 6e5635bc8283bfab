using UnityEngine;
using System.Collections;

[System.Serializable]
public class ViralToRagdoll : MonoBehaviour
{
    public Transform weapon;
    public float ragPush = 100;
    private object Renderers;

    public virtual void Awake()
    {
        weapon.gameObject.AddComponent(typeof(Rigidbody));
        weapon.gameObject.AddComponent(typeof(BoxCollider));
        weapon.parent = null;
        RagDollFun();
    }

    public virtual void RagDollFun()
    {
        var rigidbodys = transform.GetComponentsInChildren(typeof(Rigidbody));
        for (int i = 0; i < rigidbodys.Length; i++)
        {
            var dir = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(-1f, 1f));
            ((Rigidbody)rigidbodys[i]).AddForce(dir * ragPush * ((Rigidbody)rigidbodys[i]).mass);
            ((Rigidbody)rigidbodys[i]).AddRelativeTorque(dir * ragPush * ((Rigidbody)rigidbodys[i]).mass, ForceMode.Acceleration);
        }
    }

    public virtual void Update()
    {
        Renderers = transform.GetComponentsInChildren(typeof(Renderer));
        Renderer theR;
        foreach (Renderer theR_iterator in (IEnumerable)Renderers)
        {
            theR = theR_iterator;
            var lerpy = Mathf.Lerp(theR.material.color.a, 0, Time.deltaTime);
            var color = theR.material.color;
            var lv = color;
            float lvA = lv.a = lerpy;
            var tColor = lv;
            theR.material.color = tColor;
        }
    }

    public virtual void Main() {}
}
