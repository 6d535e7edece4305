/*
 * Animates its own RectTransform's position, angle and size with three independent glides, each a
 * linear interpolation that Update advances by the frame's delta while it runs. Timed setters
 * start a glide from the current value, replacing any glide already running on that property;
 * instant setters cancel it and apply the value at once. isNowMoving reports whether any of the
 * three is still running.
 */
using UnityEngine;

// Moves, turns and resizes the RectTransform of its own GameObject, frame by frame.
public class TransformController : MonoBehaviour {

    private struct Glide {
        public Vector2 from;
        public Vector2 to;
        public float elapsed;
        public float duration;
        public bool isRunning;

        public Glide(Vector2 pFrom, Vector2 pTo, float pDuration) {
            from = pFrom;
            to = pTo;
            elapsed = 0f;
            duration = pDuration;
            isRunning = true;
        }

        /// <summary>
        /// Once elapsed time reaches the duration it snaps to the target and stops, so a zero
        /// duration finishes on the first Update; halfway from 0 to 100 gives 50.
        /// </summary>
        public Vector2 step(float pDeltaTime) {
            elapsed += pDeltaTime;
            if (elapsed >= duration) {
                isRunning = false;
                return to;
            }
            return Vector2.Lerp(from, to, elapsed / duration);
        }
    }

    private Glide moveGlide;
    private Glide rotateGlide;
    private Glide sizeGlide;
    private float curAngle;

    void Update () {
        // Glide is a struct, but step is called on the field itself, so its elapsed time persists
        // between frames.
        if (moveGlide.isRunning)
            getRectTransform().anchoredPosition = moveGlide.step(Time.deltaTime);
        if (rotateGlide.isRunning)
            applyAngle(rotateGlide.step(Time.deltaTime).x);
        if (sizeGlide.isRunning)
            getRectTransform().sizeDelta = sizeGlide.step(Time.deltaTime);
    }

    private RectTransform getRectTransform() {
        return GetComponent<RectTransform>();
    }

    private void applyAngle(float pAngle) {
        curAngle = pAngle;
        transform.localEulerAngles = new Vector3(0f, 0f, pAngle);
    }

    public void setPosition(float pPosX, float pPosY) {
        moveGlide.isRunning = false;
        getRectTransform().anchoredPosition = new Vector2(pPosX, pPosY);
    }

    public void setPosition(float pPosX, float pPosY, float pDuration) {
        moveGlide = new Glide(getPosition(), new Vector2(pPosX, pPosY), pDuration);
    }

    public void setRotation(float pAngle) {
        rotateGlide.isRunning = false;
        applyAngle(pAngle);
    }

    public void setRotation(float pAngle, float pDuration) {
        // The angle is interpolated in plain degrees from curAngle without wrapping, so 350 to 10
        // sweeps back through 180.
        rotateGlide = new Glide(new Vector2(curAngle, 0f), new Vector2(pAngle, 0f), pDuration);
    }

    public void setSize(float pWidth, float pHeight, float pDuration) {
        sizeGlide = new Glide(getRectTransform().sizeDelta, new Vector2(pWidth, pHeight), pDuration);
    }

    public Vector2 getPosition() {
        return getRectTransform().anchoredPosition;
    }

    public float getAngle() {
        return curAngle;
    }

    public bool isNowMoving() {
        return moveGlide.isRunning || rotateGlide.isRunning || sizeGlide.isRunning;
    }
}
