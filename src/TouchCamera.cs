/*
 * Moves the Camera on this object in its own local space from touch input: one finger drags the
 * view, and two fingers pan, rotate and zoom its orthographic size together. oldTouchPositions
 * keeps last frame's fingers, so each gesture first records positions and acts only from the next
 * frame. Touch counts above two use just the first two touches.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour {
    
    Vector2 oldTouchVector;
    float oldTouchDistance;
    
    // Если переменная равна null, то палец с данным индексом не касался экрана в предыдущем кадре
    Vector2?[] oldTouchPositions = {
        null,
        null
    };

    void Update()
    {
        if (Input.touchCount == 0)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;

        }
        else if (Input.touchCount == 1)
        {
            // Одно нажатие
            if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
            {
                // Positions are also re-recorded when coming from two fingers, so lifting one
                // finger does not make the view jump.
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = null;
            }
            else
            {
                //Перетаскивание
                Vector2 newTouchPosition = Input.GetTouch(0).position;
                // 2·orthographicSize/pixelHeight is world units per pixel, so the view moves
                // exactly with the finger.
                transform.position += transform.TransformDirection((Vector3)(oldTouchPositions[0] - newTouchPosition) * GetComponent<Camera>().orthographicSize / GetComponent<Camera>().pixelHeight*2f);
				oldTouchPositions[0] = newTouchPosition;
            }


        }
        else
        {


            if (oldTouchPositions[1] == null)
            {
				oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = Input.GetTouch(1).position;
                oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
                oldTouchDistance = oldTouchVector.magnitude;
            }
            else
            {
                Vector2 screen = new Vector2(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight);

                Vector2[] newTouchPositions = {
                    Input.GetTouch(0).position,
                    Input.GetTouch(1).position
                };
                Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
                float newTouchDistance = newTouchVector.magnitude;

                // The sum of both touches minus the screen size, scaled by
                // orthographicSize/screen.y, is the old midpoint's world offset from screen
                // centre. Moving there, rotating and zooming, then moving back by the new
                // midpoint's offset keeps the pinched point under the fingers.
                transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));
                // The normalised cross product is the sine of the turn; the clamp keeps Asin
                // within range, and dividing by Deg2Rad converts radians to degrees.
                transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1f, 1f)) / Mathf.Deg2Rad));
				// Spreading the fingers from 200 to 400 pixels halves orthographicSize, which
				// zooms in twofold.
				GetComponent<Camera>().orthographicSize *= oldTouchDistance / newTouchDistance;
				transform.position -= transform.TransformDirection((Vector3)((newTouchPositions[0] + newTouchPositions[1] - screen) * GetComponent<Camera>().orthographicSize / screen.y));
				
                oldTouchPositions[0] = newTouchPositions[0];
                oldTouchPositions[1] = newTouchPositions[1];
                oldTouchVector = newTouchVector;
                oldTouchDistance = newTouchDistance;
            }
        }
    }

}
