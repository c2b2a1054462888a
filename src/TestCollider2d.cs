/*
 * Gives one of two 2D bodies an upward impulse and a clockwise spin on each press of A or D.
 */
using UnityEngine;

public class TestCollider2d : MonoBehaviour
{
    public Rigidbody2D m_Rigidbody2D;
    public Rigidbody2D m_Rigidbody2D2;
    void Start()
    {
        Debug.LogError(0);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            Vector2 force = new Vector2(0,15);
            m_Rigidbody2D.AddTorque(-5, ForceMode2D.Impulse);
            m_Rigidbody2D.AddForce(force,ForceMode2D.Impulse);
        }
        if(Input.GetKeyDown(KeyCode.D))
        {
            // D also pushes the second body right, with (20,15) instead of A's straight-up (0,15);
            // the negative torque is clockwise in Unity 2D.
            Vector2 force = new Vector2(20, 15);
            m_Rigidbody2D2.AddTorque(-5, ForceMode2D.Impulse);
            m_Rigidbody2D2.AddForce(force, ForceMode2D.Impulse);
        }
    }
}
