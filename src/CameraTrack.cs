/*
 * Moves a camera rig so it follows the average position of a list of target transforms in a
 * side-scrolling view, and zooms its child camera as the player rises. Awake caches the child
 * camera and background and scales the sizes to the screen's aspect ratio, so it must run before
 * FixedUpdate. FixedUpdate tracks only while the game is unpaused, off the menu and not over.
 * Every change of the rig's position, apart from StoreStartPosition, shifts each parallax layer
 * the opposite way by a growing fraction of the move. LevelManager and other code reach the rig
 * through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraTrack : MonoBehaviour
{
        public List<Transform> targetObjects;

        [Header("Parameters")]
        public float dampingTime = 0.2f;     
        public float screenEdgePadding = 4; 
        public float minCameraSize = 6.5f;
        public float maxCameraSize = 12;
        public Vector3 targetOffset = Vector3.zero;

        /// <summary>
        /// Lower world y bound: the camera centre is held at or above orthographicSize + minY, so
        /// the bottom edge of the view never drops below minY.
        /// </summary>
        public float minY;
        public float groundLevel = 2.92f;

        private Camera targetCamera;
        private float zoomingSpeed;  
        private Vector3 velocity;    // Reference velocity for SmoothDamp
        private Vector3 targetPosition;

        /// <summary>
        /// Layer i is shifted against camera motion by (i + 1) * 0.25 of each move: index 0 by 25%,
        /// index 3 by 100%.
        /// </summary>
        public Transform[] parallaxLayers;
        public static float maxDistanceFromTarget = 6;

        /// <summary>
        /// Set in Awake, so the last CameraTrack to wake is the one other code reaches.
        /// </summary>
        public static CameraTrack instance;

        /// <summary>
        /// Starts true and is set false by LevelManager.StartGame; FixedUpdate does no tracking
        /// while it is true.
        /// </summary>
        public bool onMenu = true;
        private Vector3 startingPosition = new Vector3(0, 0.8f, -10);

        private Transform background;

        private float targetAspect;
        private float currentAspect;

        private void Awake()
        {
            targetCamera = GetComponentInChildren<Camera>();
            instance = this;
            background = transform.Find("Background");

            // Example: on a 4:3 screen the ratio is 1.778 / 1.333 = 1.333, so minCameraSize
            // becomes 8 and the starting size is Clamp(4, 3, 4.5) = 4; on 16:9 they are 6 and 3.
            // The inspector value of minCameraSize is overwritten.
            targetAspect = 16.0f / 9.0f;
            currentAspect = (float)Screen.width / Screen.height;

            minCameraSize = 6f * (targetAspect / currentAspect);
            targetCamera.orthographicSize = Mathf.Clamp(3f * (targetAspect / currentAspect), 3f, 4.5f);

        }

        private void FixedUpdate()
        {
            if (!LevelManager.gamePaused)
            {
                    if (!onMenu && !LevelManager.gameOver)
                    {
                        // In FixedUpdate, Time.deltaTime is the fixed step, so each step closes
                        // that fraction of the gap to 0.05.
                        dampingTime = Mathf.Lerp(dampingTime, 0.05f, Time.deltaTime);

                        if (targetObjects.Count > 0)
                        {
                            Move();
                            Zoom();
                        }

                        // Floor clamp for when the camera drifts below the bound; the parallax
                        // layers get the same opposite shift so they stay consistent with the
                        // jump.
                        if (transform.position.y < targetCamera.orthographicSize + minY)
                        {
                            Vector3 previous = transform.position;
                            transform.position = new Vector3(transform.position.x, targetCamera.orthographicSize + minY, transform.position.z);

                            Vector3 moved = transform.position - previous;
                            for (int i = 0; i < parallaxLayers.Length; i++)
                            {
                                parallaxLayers[i].position -= moved * ((i + 1) * 0.25f);
                            }
                        }
                    }
            }

        }

        private void Move()
        {
            FindAveragePosition();

            Vector3 previous = transform.position;

            // The target is never allowed left of the current x, so the smooth move alone never
            // scrolls backwards.
            if (targetPosition.x < previous.x)
            {
                targetPosition = new Vector3(previous.x, targetPosition.y, targetPosition.z);
            }

            transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, dampingTime);

            // If the first target falls left of camera x minus offset.x, the camera x is set to
            // target x plus offset.x, which can move the camera back left.
            if(targetObjects[0].position.x < transform.position.x - targetOffset.x)
            {
                transform.position = new Vector3(targetObjects[0].position.x + targetOffset.x, transform.position.y, transform.position.z);
            }
        
            Vector3 moved = transform.position - previous;
            for (int i = 0; i < parallaxLayers.Length; i++)
            {
                parallaxLayers[i].position -= moved * ((i + 1) * 0.25f);
            }
        }

        /// <summary>
        /// Jumps straight to the averaged target with no smoothing and no no-backwards check, still
        /// shifting the parallax layers.
        /// </summary>
        public void Snap()
        {
            FindAveragePosition();

            Vector3 previous = transform.position;
            transform.position = targetPosition;

            Vector3 moved = transform.position - previous;
            for (int i = 0; i < parallaxLayers.Length; i++)
            {
                parallaxLayers[i].position -= moved * ((i + 1) * 0.25f);
            }
        }

        private void Zoom()
        {
            // Size comes from the player's height, not from the spread of the targets. Example:
            // minCameraSize 6, groundLevel 2.92, player y 0 gives 5 + 1.46 = 6.46; player y 10
            // gives 11.46, within the cap of 12.
            float size = Mathf.Clamp(minCameraSize - 1 + ((groundLevel + Player.instance.transform.position.y) * 0.5f), minCameraSize, maxCameraSize);
            targetCamera.orthographicSize = Mathf.SmoothDamp(targetCamera.orthographicSize, size, ref zoomingSpeed, dampingTime);
            // Background scale is (size - 3) / 4, clamped to 1..3: size 6.46 gives 0.865, which
            // becomes 1, and size 11 gives 2.
            float clamp = Mathf.Clamp((targetCamera.orthographicSize - 3f) * 0.25f, 1, 3);

            if (background != null)
            {
                background.localScale = new Vector2(clamp, clamp);
            }
        }

        /// <summary>
        /// Null entries are skipped. If none remain, the average stays at zero and the target
        /// becomes targetOffset with the rig's own z. The y is clamped between the floor bound and
        /// 100.
        /// </summary>
        private void FindAveragePosition()
        {

            Vector3 averagePos = new Vector3();
            int numTargets = 0;

            for (int i = 0; i < targetObjects.Count; i++)
            {
                if (targetObjects[i] == null)
                    continue;

                averagePos += targetObjects[i].position;
                numTargets++;
            }

            if (numTargets > 0)
            {

                averagePos /= numTargets;
            }

            averagePos.z = transform.position.z;

            targetPosition = averagePos + targetOffset;
            targetPosition.y = Mathf.Clamp(targetPosition.y, targetCamera.orthographicSize + minY, 100);

        }

        /// <summary>
        /// Half-height needed to fit every target around targetPosition, so it relies on an earlier
        /// FindAveragePosition. Horizontal gaps are divided by aspect: at 1.78, a target 8 units
        /// right needs 4.5, plus padding 4 gives 8.5, which is then clamped.
        /// </summary>
        private float FindRequiredSize()
        {

            Vector3 desiredLocalPos = transform.InverseTransformPoint(targetPosition);

            float size = 0f;

            for (int i = 0; i < targetObjects.Count; i++)
            {
                if (targetObjects[i] == null)
                    continue;

                Vector3 targetLocalPos = transform.InverseTransformPoint(targetObjects[i].position);

                Vector3 desiredPosToTarget = targetLocalPos - desiredLocalPos;

                size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.y));

                size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.x) / targetCamera.aspect);
            }

            size += screenEdgePadding;

            size = Mathf.Clamp(size, minCameraSize, maxCameraSize);

            return size;

        }

        /// <summary>
        /// Places the rig at the averaged target at once, without smoothing or any parallax shift.
        /// </summary>
        public void StoreStartPosition() {
            FindAveragePosition();
            transform.position = targetPosition;
        }

        /// <summary>
        /// Duplicates are ignored, so a transform is counted only once in the average.
        /// </summary>
        public void AddObject(Transform Target) {
            if (!targetObjects.Contains(Target)) {
                targetObjects.Add(Target);
            }
        }

        /// <summary>
        /// Needs an Animator on the same GameObject that has the named state.
        /// </summary>
        public void ShakeCamera() {
            GetComponent<Animator>().Play("Main_Camera_Death");
        }
}
