/*
 * Scrolls four cloud objects and a sun sideways each frame while the game state is START or RUN,
 * and jumps each one back to the far side once it passes a fixed x limit, so the sky loops
 * endlessly. Every step is scaled by Time.deltaTime, which keeps the motion independent of frame
 * rate. In any other state nothing moves.
 */
using UnityEngine;

public class BackgroundMoveControl : MonoBehaviour
{
    public GameObject foreCloud11;
    public GameObject foreCloud12;
    public GameObject foreCloud21;
    public GameObject foreCloud22;
    public GameObject foreCloud31;
    public GameObject foreCloud32;

    public GameObject cloud1;
    public GameObject cloud2;
    public GameObject cloud3;
    public GameObject cloud4;
    public GameObject sun;

    public float foreCloud1Speed;
    public float foreCloud2Speed;
    public float foreCloud3Speed;
    public float cloud1Speed;
    public float cloud2Speed;
    public float cloud3Speed;
    public float cloud4Speed;
    public float stone1Speed;
    public float stone2Speed;
    public float stone3Speed;
    public float stone1RotateSpeed;
    public float stone2RotateSpeed;
    public float stone3RotateSpeed;
    public float sunSpeed;
    void Start()
    {

    }

    void Update()
    {
        // Both states share the same motion. In any other state the objects stay exactly where
        // they were left.
        if (GameStateController.Instance.GetGameState() == GameState.START 
            || GameStateController.Instance.GetGameState() == GameState.RUN)
        {
            // Translate with no Space argument moves along the object's own axes, and the speed is
            // in units per second: for example, cloud1Speed 20 at 60 fps moves about 0.33 units a
            // frame.
            cloud1.transform.Translate(Vector3.left * Time.deltaTime * cloud1Speed);
            cloud2.transform.Translate(Vector3.right * Time.deltaTime * cloud2Speed);
            cloud3.transform.Translate(Vector3.right * Time.deltaTime * cloud3Speed);
            cloud4.transform.Translate(Vector3.left * Time.deltaTime * cloud4Speed);
            sun.transform.Translate(Vector3.right * Time.deltaTime * sunSpeed);

            // Each wrap keeps y and z and resets only x. Clouds moving left jump to x 400, and
            // clouds moving right jump to x -400.
            if (cloud1.transform.position.x < -639.8f)
            {
                cloud1.transform.position = new Vector3(400f, cloud1.transform.position.y, cloud1.transform.position.z);
            }

            if (cloud2.transform.position.x > 400)
            {
                cloud2.transform.position = new Vector3(-400f, cloud2.transform.position.y, cloud2.transform.position.z);
            }

            if (cloud3.transform.position.x > 400)
            {
                cloud3.transform.position = new Vector3(-400f, cloud3.transform.position.y, cloud3.transform.position.z);
            }

            if (cloud4.transform.position.x < -400)
            {
                cloud4.transform.position = new Vector3(400f, cloud4.transform.position.y, cloud4.transform.position.z);
            }

            // The sun uses a wider band, wrapping from past 550 back to -550.
            if (sun.transform.position.x > 550)
            {
                sun.transform.position = new Vector3(-550f, sun.transform.position.y, sun.transform.position.z);
            }

        }
    }
}
