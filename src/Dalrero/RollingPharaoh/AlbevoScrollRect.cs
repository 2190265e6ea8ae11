/*
 * A one-axis drag control. It turns pointer motion, projected onto one of the transform's axes,
 * into a float value, lets that value coast after release, and then snaps it to one of divNum
 * evenly spaced stops between minValue and maxValue. OnInitializePotentialDrag cancels any running
 * animation. OnBeginDrag records the start point and start value. OnDrag moves the value and
 * records the latest per-event change and its time. OnEndDrag starts either Scrolling, which
 * finishes by calling Dividing, or Dividing directly. Every change goes through CurValue, which
 * raises onValueChanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Dalrero.RollingPharaoh
{
    public class AlbevoScrollRect : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerClickHandler
    {
        [SerializeField]
        private Scrollbar.Direction direction;
        [SerializeField, Range(0, 1)]
        private float overflowRate;
        [SerializeField]
        private float minValue;
        [SerializeField]
        private float maxValue;
        [SerializeField]
        private int divNum = 1;
        [SerializeField]
        private float curValue;
        /// <summary>
        /// Amount of speed removed per second while coasting.
        /// </summary>
        [SerializeField]
        private float drag = 1;
        [SerializeField]
        private bool canScroll = true;
        /// <summary>
        /// Coasting stops once the speed magnitude falls to this value. It is also the per-second
        /// Lerp factor used while snapping.
        /// </summary>
        [SerializeField]
        private float divideSpeed = 3;
        [SerializeField]
        private Scrollbar.ScrollEvent onValueChanged;

        private float beginDragValue;

        /// <summary>
        /// Together with lastValueChanged, gives the release speed: the last change divided by the
        /// time since it happened.
        /// </summary>
        private float lastValueChangedTime;
        private float lastValueChanged;

        // 继续滚动动画
        private bool isScrolling;
        // 分档动画
        private bool isDividing;
        /// <summary>
        /// Set between OnBeginDrag and OnEndDrag so that a click during a drag does not start
        /// snapping.
        /// </summary>
        private bool isBeginDrag;

        private Vector3 beginDragPos = Vector3.zero;

        public Scrollbar.Direction Direction
        {
            get { return direction; }
        }
        public Vector3 PositiveDir
        {
            get { return GetPositiveDirection(this.direction); }
        }

        public float CurValue
        {
            get { return curValue; }
            set
            {
                // Assigning an equal value does not raise the event.
                if (this.curValue != value)
                {
                    this.curValue = value;
                    this.OnValueChanged.Invoke(curValue);
                }
            }
        }

        public Scrollbar.ScrollEvent OnValueChanged
        {
            // The event is created on first access when it is not assigned.
            get { return onValueChanged ?? (onValueChanged = new Scrollbar.ScrollEvent()); }
        }
        /// <summary>
        /// Distance between neighbouring stops. With divNum of 1 or less it is the whole range, and
        /// the one stop is minValue.
        /// </summary>
        private float OneDivValue { get { return divNum <= 1 ? maxValue - minValue : (maxValue - minValue) / (divNum - 1); } }

        #region MonoBehaviour Function

        protected virtual void Start()
        {
            // Announces the starting value to listeners.
            onValueChanged.Invoke(curValue);
        }

        #endregion

        #region IEventSystemHandler Function

        // 拖拽初始
        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // StopAllCoroutines skips the code at the end of each coroutine, so the flags are
            // reset here.
            StopAllCoroutines();

            isScrolling = false;
            isDividing = false;

            isBeginDrag = false;
        }

        // 拖拽开始
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            beginDragPos = GetWorldPos(eventData);
            beginDragValue = this.curValue;

            lastValueChanged = 0;
            lastValueChangedTime = Time.realtimeSinceStartup;

            isBeginDrag = true;
        }

        // 拖拽过程中
        public virtual void OnDrag(PointerEventData eventData)
        {
            Vector3 curDragPos = GetWorldPos(eventData);
            Vector3 dragDir = curDragPos - beginDragPos;

            // This is a dot product, so world distance along the axis maps one to one onto value.
            // Dragging 30 units along transform.right with LeftToRight adds 30.
            float dragValueChanged = GetValueChanged(dragDir);
            float targetValue = GetLimitedValue(beginDragValue + dragValueChanged);

            // This is the change from this single drag event, not the total drag.
            lastValueChanged = targetValue - curValue;
            lastValueChangedTime = Time.realtimeSinceStartup;

            CurValue = targetValue;
        }

        // 普通单击事件
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isBeginDrag) // 且别 又拖又点
            {
                StartCoroutine(Dividing());
            }
        }

        // 拖拽结束
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (canScroll && !isScrolling) // 滚动
            {
                // Value per second at release. A last change of 2 made 0.05 s before release gives
                // 40.
                StartCoroutine(Scrolling(lastValueChanged / (Time.realtimeSinceStartup - lastValueChangedTime)));
            }
            else if (!isScrolling && !isDividing) // 分档
            {
                StartCoroutine(Dividing());
            }

            isBeginDrag = false;
        }

        #endregion

        #region 内部逻辑

        // 继续滚动
        IEnumerator Scrolling(float startSpeed)
        {
            // Writes the start speed to the log.
            if (isScrolling) yield break;
            Debug.Log(startSpeed);

            isScrolling = true;

            // targetSpeed has magnitude divideSpeed and the sign of startSpeed. The speed drops by
            // drag per second until its magnitude reaches divideSpeed. If the start speed is
            // already that small, the loop is skipped and snapping begins at once.
            float targetSpeed = startSpeed * divideSpeed >= 0 ? divideSpeed : -divideSpeed;
            float curSpeed = startSpeed;

            while (Mathf.Abs(curSpeed) > Mathf.Abs(divideSpeed))
            {
                CurValue += curSpeed * Time.deltaTime;
                curSpeed = MoveTowards(curSpeed, targetSpeed, drag * Time.deltaTime);

                yield return null;
                // Checked after each frame. Every frame spent out of range multiplies the speed by
                // overflowRate.
                if (curValue < minValue || curValue > maxValue)
                    curSpeed *= overflowRate;
            }

            // The flag is cleared first, because Dividing exits at once while isScrolling is true.
            isScrolling = false;

            // scroll end and divide
            yield return Dividing();
        }

        // 分档
        IEnumerator Dividing()
        {
            if (isDividing || isScrolling) yield break;
            isDividing = true;

            float targetValue = GetDivideTarget();
            float curSpeed = divideSpeed;

            // Lerp only ever moves part of the way toward the target. The loop stops within a
            // thousandth of the stop spacing, and the assignment after it lands exactly on the
            // target.
            float epsilon = OneDivValue / 1000;
            while (Mathf.Abs(targetValue - curValue) > epsilon)
            {
                CurValue = Mathf.Lerp(curValue, targetValue, curSpeed * Time.deltaTime);
                yield return null;
            }

            CurValue = targetValue;

            isDividing = false;
        }

        private Vector3 GetWorldPos(PointerEventData eventData)
        {
            Vector2 screenPos = eventData.position;
            // Uses the camera that received the press, with z 0 passed to ScreenToWorldPoint.
            return eventData.pressEventCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y));
        }

        private float GetValueChanged(Vector3 dragDir)
        {
            Vector3 dirVec = GetPositiveDirection(this.direction);

            return Vector3.Dot(dragDir, dirVec);
        }

        private float GetLimitedValue(float targetValue)
        {
            if (targetValue < minValue)
            {
                // With minValue 0, overflowRate 0.2 and a raw value of -50, the result is -10.
                targetValue = minValue + (targetValue - minValue) * overflowRate;
            }
            else if (targetValue > maxValue)
            {
                targetValue = maxValue + (targetValue - maxValue) * overflowRate;
            }

            return targetValue;
        }

        private float GetDivideTarget()
        {
            float oneDivValue = OneDivValue;
            // With range 0 to 300 and divNum 4 the spacing is 100. A value of 160 gives 1.6, which
            // rounds to 2, so the target is 200. A value of 370 gives 3.7, which rounds to 4 and
            // is clamped to 3, so the target is 300.
            int divIndex = Mathf.RoundToInt((curValue - minValue) / oneDivValue);
            divIndex = Mathf.Clamp(divIndex, 0, divNum - 1);

            return oneDivValue * divIndex + minValue;
        }

        // 匀速运动
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            maxDelta = Mathf.Abs(maxDelta);

            if (target >= current)
            {
                return Mathf.Clamp(current + maxDelta, current, target);
            }
            else
            {
                return Mathf.Clamp(current - maxDelta, target, current);
            }
        }

        #endregion

        #region 通用逻辑

        public Vector3 GetPositiveDirection(Scrollbar.Direction dir)
        {
            Vector3 dirVec;

            switch (dir)
            {
                case Scrollbar.Direction.LeftToRight:
                    dirVec = transform.right;
                    break;
                case Scrollbar.Direction.RightToLeft:
                    dirVec = -transform.right;
                    break;
                case Scrollbar.Direction.BottomToTop:
                    dirVec = transform.up;
                    break;
                case Scrollbar.Direction.TopToBottom:
                    dirVec = -transform.up;
                    break;
                default:
                    // With a zero vector, dragging leaves the value unchanged.
                    dirVec = Vector3.zero;
                    break;
            }

            return dirVec;
        }

        #endregion
    }
}
