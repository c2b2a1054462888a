/*
 * Each frame shows the system clock next to the UnbiasedTime singleton's time, both as yyyy-MM-dd
 * HH:mm:ss, and pressing A kicks the body with a random impulse.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TestOut : MonoBehaviour
{
    public Rigidbody2D m_Rigidbody;
    public Text m_NormalText;
    public Text m_BasicText;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            // X uses the float overload, but Y uses the int overload, so Y is a whole number from
            // -50 to 49.
            m_Rigidbody.AddForce(new Vector2(UnityEngine.Random.Range(-50f, 50f), UnityEngine.Random.Range(-50, 50)), ForceMode2D.Impulse);
        }
        m_NormalText.text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        m_BasicText.text = MonoSingleton<UnbiasedTime>.Instance.Now().ToString("yyyy-MM-dd HH:mm:ss");
    }
}
