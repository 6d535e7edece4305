/*
 * A UI bridge made of a rectangle with a round cap at each end, all tinted one color. Position and
 * angle go through transformController, while setLengthAndThick lays the pieces out along the
 * local x axis so the bridge runs from its start point in the direction of its angle. Update turns
 * the bridge at a steady rate between startRotating and stopRotating. getEndPosition combines the
 * stored length with the current angle to find the far end.
 */
using UnityEngine;
using UnityEngine.UI;

public class BridgeController : MonoBehaviour {

    public GameObject pathRect;
    public GameObject startCircle;
    public GameObject endCircle;

    /// <summary>
    /// Kept by setLengthAndThick so that getEndPosition does not have to read the rect size back.
    /// </summary>
    private float bridgeLength;

    public TransformController transformController;

    private float rotatingSpeed;
    private float curAngle;

    void Update () {
        // A speed of zero means idle. At -100 degrees per second, a 0.02 s frame lowers the angle
        // by 2 degrees.
        if (rotatingSpeed != 0f) {
            curAngle = curAngle + Time.deltaTime * rotatingSpeed;
            // Wrapping keeps the angle inside -360..360. For example, -361 becomes -1, which
            // points the same way.
            if (curAngle > 360f)
                curAngle = curAngle - 360;
            else if (curAngle < -360f)
                curAngle = curAngle + 360;
            transformController.setRotation(curAngle);
        }
	}

    // status setting methods

    public bool isNowSettable() {
        // A bridge is not settable while transformController.isNowMoving() reports true.
        if (transformController.isNowMoving())
            return false;
        return true;
    }

    public void setWorkStatus() {
        this.gameObject.SetActive(true);
    }

    public void setPoolStatus() {
        this.gameObject.SetActive(false);
    }

    // setStatus methods

    public void setColor(Color32 pColor) {
        pathRect.GetComponent<Image>().color = pColor;
        startCircle.GetComponent<Image>().color = pColor;
        endCircle.GetComponent<Image>().color = pColor;
    }

    public void setStartPosition(float pPosX, float pPosY) {
        transformController.setPosition(pPosX, pPosY);
    }

    public void setStartPosition(float pPosX, float pPosY, float pDuration) {
        transformController.setPosition(pPosX, pPosY, pDuration);
    }

    public void setAngle(float pAngle) {
        transformController.setRotation(pAngle);
    }

    public void setAngle(float pAngle, float pDuration) {
        transformController.setRotation(pAngle, pDuration);
    }

    public void setLengthAndThick(float pLength, float pThick) {
        bridgeLength = pLength;

        pathRect.GetComponent<RectTransform>().sizeDelta = new Vector2(pLength, pThick);
        // Placing the rect's center at half its length makes it span from the origin (the start
        // point) to x = pLength, where the end cap sits. Both caps are twice the thickness across.
        pathRect.GetComponent<RectTransform>().anchoredPosition = new Vector2(pLength / 2f, 0f);

        startCircle.GetComponent<RectTransform>().sizeDelta = new Vector2(pThick * 2f, pThick * 2f);

        endCircle.GetComponent<RectTransform>().sizeDelta = new Vector2(pThick * 2f, pThick * 2f);
        endCircle.GetComponent<RectTransform>().anchoredPosition = new Vector2(pLength, 0f);
    }

    // calc methods

    public float getLength() {
        return bridgeLength;
    }

    public Vector2 getEndPosition() {
        // The end is a polar offset from the start. Length 100 at 90 degrees from (10, 0) gives
        // about (10, 100).
        float angleInRad = transformController.getAngle() * Mathf.Deg2Rad;
        Vector2 startPos = transformController.getPosition();
        return new Vector2(
            startPos.x + bridgeLength * Mathf.Cos(angleInRad),
            startPos.y + bridgeLength * Mathf.Sin(angleInRad)
        );
    }

    // move methods

    public void startRotating(float anglePerSec) {
        // The swing starts from the angle on this GameObject's TransformController at the moment
        // of the call.
        curAngle = GetComponent<TransformController>().getAngle();
        rotatingSpeed = anglePerSec;
    }

    public void stopRotating() {
        rotatingSpeed = 0f;
    }
}
