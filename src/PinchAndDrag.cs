/*
 * Pans and zooms an orthographic camera from FingerGestures pinch and drag events, then finishes
 * each gesture in Update. OnPinch changes orthographicSize directly and keeps the pinch's finger
 * list. OnDrag moves the camera inside LimitVector and stores a fling speed. Once that finger list
 * is empty, Update eases the size back to minSize or maxSize, and it glides the camera with the
 * decaying speed. Each handler clears the other's flag, so only one follow-up runs at a time.
 * Start must run before any gesture, because every size bound comes from Screen.height.
 */
using UnityEngine;

//放大缩小仿MarI/O游戏
public class PinchAndDrag : MonoBehaviour
{
    public Camera camera;

    private bool canUpdate = false;

    /// <summary>
    /// Holds the fingers of the last pinch, and an empty list means they have lifted. It stays null
    /// until the first pinch, so OnDrag does nothing until a pinch has happened.
    /// </summary>
    private FingerGestures.FingerList fingerList;

    private bool updatePinch = false;
    private bool updateDrag = false;

    /// <summary>
    /// Counts the inertia frames since the last drag; it raises the deceleration divisor in Update
    /// and is reset when the glide stops.
    /// </summary>
    private int count = 0;
    private float dragRatio = 0.75f;
    private float pinchRatio = 0.75f;

    //初始位置
    private Vector3 startVector = new Vector3(0, 0, -10);

    //设置放大显示的最大size
    private float maxSize;

    //放大的size不系
    private float _maxSize;

    //缩小的size系
    private float minSize;

    //缩小的最小的size
    private float _minSize;

    //缩小时变换速度的size
    private float criticalSize;

    //拖动的速度
    private Vector2 speedVector = Vector2.zero;

    //移动的范围
    private Vector2 LimitVector
    {
        get
        {
            // The pan range is half the screen extent scaled by 1 - size/maxSize. With a height of
            // 800, maxSize is 400; at size 200 the factor is 0.5, so y is limited to ±200, and at
            // size 400 the range shrinks to zero.
            float aspect = (float)Screen.width / Screen.height;
            float shake = 1 - camera.orthographicSize / maxSize;
            return new Vector2(Screen.height / 2f * aspect * shake, Screen.height / 2f * shake);
        }
    }

    void Start()
    {
        Time.timeScale = 1;
        // These are integer divisions before conversion, so odd heights truncate. With a height of
        // 800: maxSize 400, _maxSize 600, minSize 200, _minSize 100, criticalSize 300.
        maxSize = Screen.height / 2;
        _maxSize = Screen.height * 3 / 4;
        minSize = Screen.height / 4;
        _minSize = Screen.height / 8;
        criticalSize = Screen.height * 0.375f;
    }

    void Update()
    {
        if (updatePinch || updateDrag)
        {
            // Easing runs only after the pinch fingers are lifted. Each frame moves the size by a
            // factor of 1.07 toward the nearer target.
            if (updatePinch && fingerList != null && fingerList.Count == 0)
            {
                Debug.Log("fingerList.Count: " + fingerList.Count);
                //放大时间的size
                float currentSize = camera.orthographicSize;
                //放大的比
                float ratio = currentSize / maxSize;
                //当size超过系
                if (currentSize <= criticalSize)
                {
                    //size>实际的size时
                    if (currentSize > minSize)
                    {
                        //变小一点
                        currentSize /= 1.07F;
                    }

                    //size大于最小值小于实际的size时
                    if (currentSize >= _minSize && currentSize < minSize)
                    {
                        //变大一点
                        currentSize *= 1.07F;
                        //当大于实际size时
                        if (currentSize >= minSize)
                        {
                            currentSize = minSize;
                            updatePinch = false;
                        }
                    }
                }
                else
                {
                    //当size小于实际size时
                    if (currentSize < maxSize)
                    {
                        //变大一点
                        currentSize *= 1.07F;
                    }

                    //拖动时size大于实际size小于最大size时
                    if (currentSize > maxSize && currentSize <= _maxSize)
                    {
                        //变小一点
                        currentSize /= 1.07F;
                        //当小于实际size时
                        if (currentSize <= maxSize)
                        {
                            currentSize = maxSize;
                            updatePinch = false;
                        }
                    }

                    // While the size settles toward maxSize, halving the position each frame pulls
                    // the camera toward the origin.
                    Vector3 position = camera.transform.position;
                    camera.transform.position = new Vector3(position.x / 2, position.y / 2, position.z);
                }
                //显示实际size时还原到初始以位置
                if (currentSize == maxSize)
                {
                    camera.transform.position = startVector;
                }

                camera.orthographicSize = currentSize;
            }

            //拖动
            if (updateDrag && speedVector != Vector2.zero)
            {
                // The glide stops once both speed components are at most 1, and the flag and frame
                // count are reset.
                if (Mathf.Abs(speedVector.x) <= 1 && Mathf.Abs(speedVector.y) <= 1)
                {
                    speedVector = Vector2.zero;
                    count = 0;
                    updateDrag = false;
                    return;
                }

                Vector2 limitVector = LimitVector;
                Debug.Log("limitVector: " + limitVector);
                //现在的位置
                Vector3 currentPos = camera.transform.position;
                //x
                float currentX = currentPos.x + speedVector.x * 0.01f;
                //y
                float currentY = currentPos.y + speedVector.y * 0.01f;

                //检测移动范围
                currentX = currentX < -limitVector.x ? -limitVector.x : currentX;
                currentX = currentX > limitVector.x ? limitVector.x : currentX;
                currentY = currentY < -limitVector.y ? -limitVector.y : currentY;
                currentY = currentY > limitVector.y ? limitVector.y : currentY;
                //移动
                camera.transform.position = new Vector3(currentX, currentY, currentPos.z);

                count++;
                //每100次减速度加1.5
                float decelerationCount = 1 + 0.005f * count;
                //计算减速度
                speedVector.x = speedVector.x / decelerationCount;
                speedVector.y = speedVector.y / decelerationCount;

                Debug.Log("speedVector: " + speedVector);
                Debug.Log("(currentX: " + currentX + ", currentY: " + currentY + ")");
                Debug.Log("position: " + camera.transform.position);
            }
        }
    }

    void OnDrag(DragGesture gesture)
    {
        if (!updatePinch && fingerList != null && fingerList.Count == 0)
        {
            Vector3 position = camera.transform.position;
            Vector2 limitVector = LimitVector;
            Vector2 moveDelta = gesture.DeltaMove;
            // A zero delta returns early so that a still finger does not overwrite the stored
            // fling speed.
            if (moveDelta == Vector2.zero)
            {
                return;
            }

            // Subtracting the delta moves the camera against the finger, so the content follows
            // the finger, scaled by dragRatio.
            float currentX = position.x - moveDelta.x * dragRatio;
            float currentY = position.y - moveDelta.y * dragRatio;

            //检测移动范围
            currentX = currentX < -limitVector.x ? -limitVector.x : currentX;
            currentX = currentX > limitVector.x ? limitVector.x : currentX;
            currentY = currentY < -limitVector.y ? -limitVector.y : currentY;
            currentY = currentY > limitVector.y ? limitVector.y : currentY;
            camera.transform.position = new Vector3(currentX, currentY, position.z);

            float elapsedTime = gesture.ElapsedTime;
            // A zero elapsed time is replaced by 0.01 to avoid dividing by zero.
            elapsedTime = elapsedTime == 0 ? 0.01f : elapsedTime;
            float speedX = -moveDelta.x * dragRatio / elapsedTime;
            float speedY = -moveDelta.y * dragRatio / elapsedTime;
            // The cast to int truncates, then each axis is clamped to ±20000. Example: delta 10 ×
            // 0.75 / 0.05 s gives -150.
            speedX = Mathf.Clamp((int)speedX, -20000, 20000);
            speedY = Mathf.Clamp((int)speedY, -20000, 20000);
            speedVector = new Vector2(speedX, speedY);
            updateDrag = true;
            updatePinch = false;

            Debug.Log("moveDelta: " + moveDelta);
            Debug.Log("elapsedTime: " + elapsedTime);
            Debug.Log("Start speedVector: " + speedVector);
            Debug.Log("position: " + camera.transform.position);
        }
    }

    void OnPinch(PinchGesture gesture)
    {
        // A positive Delta shrinks the size, which zooms in. Each bound is checked only in the
        // direction of motion. Example: size 120 with Delta 40 gives 90, which is raised to
        // _minSize 100.
        float size = camera.orthographicSize - gesture.Delta * pinchRatio;
        if (gesture.Delta > 0 && size < _minSize)
        {
            size = _minSize;
        }
        if (gesture.Delta < 0 && size > _maxSize)
        {
            size = _maxSize;
        }
        camera.orthographicSize = size;
        // The finger list is stored so that Update and OnDrag can tell when the pinch fingers have
        // been released.
        fingerList = gesture.Fingers;
        updatePinch = true;
        updateDrag = false;
    }
}
