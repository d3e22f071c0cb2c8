/*
 * Shows the damage a fighter takes: a copy of the damage number object appears at the hit spot with
 * the amount, rises for lifeTime seconds and is removed.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class DamageController : MonoBehaviour
{
    public GameObject damageNumber;
    public float lifeTime = 1f;
    public float riseSpeed = 1f;

    public void SpawnDamageNumber(string aDamage, Vector3 aPosition)
    {
        GameObject number = Instantiate(damageNumber, aPosition, Quaternion.identity);
        number.SetActive(true);
        TMP_Text text = number.GetComponentInChildren<TMP_Text>(true);
        if (text != null) { text.text = aDamage; }
        Debug.Log("Damage " + aDamage + " on " + transform.parent.name);
        StartCoroutine(Rise(number));
    }

    IEnumerator Rise(GameObject aNumber)
    {
        for (float t = 0; t < lifeTime && aNumber != null; t += Time.deltaTime)
        {
            aNumber.transform.position += Vector3.up * riseSpeed * Time.deltaTime;
            yield return null;
        }
        Destroy(aNumber);
    }
}
