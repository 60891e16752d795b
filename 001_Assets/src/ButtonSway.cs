using UnityEngine;

//This script plays a button's position using a sine funtion  
public class ButtonSway : MonoBehaviour {

    public Direction direction;             //The relative position 

    public float m_fSwaySpeed = 10;         //The speed at which the button sways        
    public float m_fSwayRange = 25;         //The maximum range the button will sway 

    public GameObject m_Button;
    public bool m_bInverse = false;

    private float m_fAngle = 0;             //The angle of the object of position (used for sine calculation)   
    private float m_fStartTime;             //The time at which the script is activated  


    private Vector3 m_StartPos;             

    void Start()
    {
        m_fStartTime = Time.time;

        // Offsets are added to the position taken at Start, so they never build up across frames.
        m_StartPos = m_Button.transform.localPosition;
    }

    void Update()
    {
        // Swaying only runs while the button is active.
        if (m_Button.activeSelf && m_Button.activeInHierarchy)
        {
            // m_fSwaySpeed acts as the period in seconds. Elapsed time wraps into one period and
            // maps to 0..360 degrees, e.g. speed 10 and 2.5 s gives 90, so the full range.
            m_fAngle = 360 * (((Time.time - m_fStartTime) % m_fSwaySpeed) / m_fSwaySpeed);

            //If the direction is set to 'Horizontal'   
            if (direction == Direction.Horizontal)
            {
                //Calculate the object's position (usng Sine) and set the object's transform
                m_Button.transform.localPosition = m_StartPos +
                    new Vector3(m_fSwayRange * Mathf.Sin(m_fAngle / 180 * Mathf.PI), 0, 0);
            }

            //If the direction is set to 'Vertical'   
            if (direction == Direction.Vertical)
            {
                //Calculate the object's position (usng Sine) and set the object's transform

                m_Button.transform.localPosition = m_StartPos +
                    new Vector3(0, m_fSwayRange * Mathf.Sin(m_fAngle / 180 * Mathf.PI), 0);
            }
        }
    }

    //For the inspector   
    public enum Direction
    {
        Horizontal,
        Vertical
    };
}
