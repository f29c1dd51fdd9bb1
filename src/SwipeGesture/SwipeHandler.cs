/*
 * Turns Unity touch input into swipe events sent to messageReceiver through SendMessage. Each
 * frame, Update first announces when the number of tracked fingers changes, then SwipeUpdate
 * advances each tracked finger and drops those that lifted, then untracked fingers are added. A
 * finger may start, continue and end several swipes while it stays down. Info packages the
 * geometry and timing of each event, and Helper finds touches by finger ID and converts vectors to
 * angles.
 */
using UnityEngine;
using System.Collections.Generic;
 
namespace SwipeGesture
{    
	public class Handler:MonoBehaviour {
        public GameObject messageReceiver;        
 
        /// <summary>
        /// When true, SwipeEnd sends nothing while the finger is still down, so swipes cut short by
        /// duration, direction or speed produce no end events.
        /// </summary>
        public bool onlyFireWhenLiftFinger = false;
 
        /// <summary>
        /// Thresholds in seconds, pixels per second, pixels and degrees, applied in SwipeUpdate and
        /// SwipeEnd.
        /// </summary>
        public float maxSwipeDuration = 0.25f;
        public float minSpeed = 150;
        public float minDistance = 15;
        public float maxDirectionChange = 35f;
 
        public bool enableMultiSwipe = true;
 
        #region private
 
        /// <summary>
        /// Tracks one finger by its fingerId in index; it begins in state None, and its first
        /// movement starts a swipe.
        /// </summary>
        private class Swipe {
 
            public int index;
            public Vector2 startPos;
            public SwipeState swipeState;
            /// <summary>
            /// This start time is replaced once the swipe actually starts moving.
            /// </summary>
            public float timeStartSwipe = Time.realtimeSinceStartup;   
            public Vector2 initVector    =    Vector2.zero;        
            public Vector2 lastPos = Vector2.zero;
 
            public Swipe(int index) {
                this.index = index;
                lastPos = Helper.GetTouch(index).position;
                startPos = lastPos;
            }
        }
 
        protected enum SwipeState {
            None,
            Start,
            Swiping,
            End,
            Delete
        }
 
        private List<Swipe> swipes = new List<Swipe>();
        /// <summary>
        /// Starting at -1 makes the first Update always announce, since a list count is never
        /// negative.
        /// </summary>
        private int swipeCount = -1;
 
        private void AddSwipeIfNotFound(int index) {
            foreach(Swipe swipe in swipes) {
                if(swipe.index == index) {
                    return;
                }
            }
 
            swipes.Add(new Swipe(index));
        }
 
        /// <summary>
        /// Ends a swipe in progress before queuing its removal; removal is deferred because callers
        /// are inside a foreach over swipes, where changing the list would throw.
        /// </summary>
        private void RemoveSwipe(Swipe swipe, List<Swipe> removeList){
            if (swipe.swipeState == SwipeState.Swiping){
                swipe.swipeState = SwipeState.None;
                SwipeEnd(swipe.startPos,swipe.lastPos, swipe.timeStartSwipe, swipe.index);
            }
            removeList.Add(swipe);			
        }
 
        /// <summary>
        /// Sends SwipeEnd for every tracked finger whatever its state, then starts an empty list;
        /// running on enable and disable keeps any swipe from surviving either.
        /// </summary>
        private void ClearSwipes(){
            for (int i = 0; i < swipes.Count; i++)
            {
                Swipe swipe = swipes[i];
                SwipeEnd(swipe.startPos,swipe.lastPos, swipe.timeStartSwipe, swipe.index);
            }
            swipes = new List<Swipe>();
        }
 
        private void OnEnable(){
            ClearSwipes();
        }
 
        private void OnDisable(){
            ClearSwipes();
        }
 
        private void SwipeUpdate (){
 
            List<Swipe> removeList = new List<Swipe>();
            foreach (Swipe swipe in swipes)
            {
                // With no touches at all, every tracked finger is ended and removed.
                if (Input.touchCount > 0){
 
                    if (!enableMultiSwipe && Input.touchCount > 1){
                        RemoveSwipe(swipe, removeList);
                        continue;
                    }
 
                    Touch touch = Helper.GetTouch(swipe.index);
 
                    // GetTouch returns a default Touch at position zero when the finger is gone,
                    // so this treats it as lifted; a real touch exactly at the screen origin is
                    // treated the same way.
                    if (touch.position == Vector2.zero){
                        RemoveSwipe(swipe, removeList);
                    }else{
 
                        Vector2 curPos = touch.position;
 
                        // is swipe started
                        Vector2 direction = (curPos - swipe.lastPos);
                        float distance = direction.magnitude;
 
                        // The first frame with movement starts a swipe at the current position and
                        // keeps that frame's movement as the reference direction; frames without
                        // movement change nothing.
                        if (swipe.swipeState == SwipeState.None && distance > 0){
                            swipe.timeStartSwipe = Time.realtimeSinceStartup;
                            swipe.startPos = curPos;
                            swipe.swipeState = SwipeState.Swiping;
                            swipe.initVector = direction;
 
                            SwipeStart(swipe.startPos, curPos, swipe.timeStartSwipe, swipe.index);
                        }else if (swipe.swipeState == SwipeState.Swiping && distance > 0){
                            // After reporting the move, the swipe ends once it lasts longer than
                            // maxSwipeDuration, this frame's movement turns more than
                            // maxDirectionChange degrees from the first one, or its average speed
                            // since the start falls below minSpeed; e.g. 30 pixels in 0.1 s is 300
                            // pixels per second, enough for the default 150. The finger returns to
                            // None and may start a new swipe on its next movement.
                            Swiping(swipe.startPos, curPos, swipe.timeStartSwipe, swipe.index);
 
                            // Check Duration
                            if (Time.realtimeSinceStartup - swipe.timeStartSwipe > maxSwipeDuration){
                                swipe.swipeState = SwipeState.None;
                                SwipeEnd(swipe.startPos, curPos, swipe.timeStartSwipe, swipe.index);
                            }
 
                            else if(Mathf.Abs(Vector2.Angle(swipe.initVector, direction)) > maxDirectionChange){
                                swipe.swipeState = SwipeState.None;
                                SwipeEnd(swipe.startPos, curPos, swipe.timeStartSwipe, swipe.index);
                            }
 
                            else if (Mathf.Abs((curPos - swipe.startPos).magnitude/(Time.realtimeSinceStartup - swipe.timeStartSwipe)) < minSpeed){
                                swipe.swipeState = SwipeState.None;
                                SwipeEnd(swipe.startPos, curPos, swipe.timeStartSwipe, swipe.index);
                            }
                        }
 
                        // Movement is measured frame to frame, so lastPos is updated whether or
                        // not a swipe is in progress.
                        swipe.lastPos = curPos;
                    }
                }else{
                    RemoveSwipe(swipe, removeList);
                }
            }
 
            // Removes the queued swipes only after the loop over the list has finished.
            foreach (Swipe swipe in removeList){
                swipes.Remove(swipe);
            }
        }
 
        private void SwipeStart(Vector2 startPos, Vector2 endPos, float timeStartSwipe, int index) {
            Vector2 direction = endPos - startPos;
 
            Info info = new Info(startPos,endPos,direction,timeStartSwipe, index);
 
            messageReceiver.SendMessage("OnSwipeStart", info, SendMessageOptions.DontRequireReceiver);
        }
 
        private void Swiping(Vector2 startPos, Vector2 endPos, float timeStartSwipe, int index) {
            Vector2 direction = endPos - startPos;
 
            Info info = new Info(startPos,endPos,direction,timeStartSwipe, index);
 
            messageReceiver.SendMessage("OnSwiping", info, SendMessageOptions.DontRequireReceiver);
        }
 
        private void SwipeEnd(Vector2 startPos, Vector2 endPos, float timeStartSwipe, int index) {
 
            // A finger still down suppresses both end events; the search compares each fingerId
            // with index.
            if (onlyFireWhenLiftFinger){
                // search for touch index.
                for(int i = 0; i < Input.touchCount; i++){
                    Touch touch = Input.touches[i];
                    if (touch.fingerId == index)
                        return;
                }
            }
 
            Vector2 direction = endPos - startPos;
 
            Info info = new Info(startPos,endPos,direction,timeStartSwipe, index);
 
            messageReceiver.SendMessage("OnSwipeEnd", info, SendMessageOptions.DontRequireReceiver);
 
            // OnSwipeEnd always fires, but OnSwipe only for a total movement of at least
            // minDistance; e.g. 10 pixels with the default 15 yields only OnSwipeEnd.
            if (direction.magnitude < minDistance)
                return;
 
            messageReceiver.SendMessage("OnSwipe", info, SendMessageOptions.DontRequireReceiver);
        }
 
        private void Update() {
 
            if (swipeCount != swipes.Count){
                if (swipes.Count == 0){
                    messageReceiver.SendMessage("OnNotHandlingSwipes", SendMessageOptions.DontRequireReceiver);
                }else{
                    messageReceiver.SendMessage("OnHandlingSwipes", SendMessageOptions.DontRequireReceiver);
                }
                swipeCount = swipes.Count;
            }
 
            SwipeUpdate();
 
            // New fingers are added after SwipeUpdate, so they are first processed next frame; in
            // multi-touch mode each untracked fingerId gets a swipe, while in single-touch mode
            // one is added only when exactly one finger is down and not exactly one swipe is
            // tracked.
            if (Input.touchCount > 0){
 
                // multi touch enabled.
                if (enableMultiSwipe){
                    foreach(Touch t in Input.touches){
                        AddSwipeIfNotFound(t.fingerId);
                    }
                }else{
                    // simple single touch handling.
                    if (Input.touchCount == 1 && swipes.Count != 1){
                        Touch t = Input.touches[0];
 
                        swipes.Add(new Swipe(t.fingerId));
                    }
                }
            }
        }
        #endregion
    }
 
    public static class Helper {
 
        /// <summary>
        /// Returns the angle in degrees counterclockwise from +x, in the range 0 to below 360;
        /// axis-aligned vectors are handled directly, and the zero vector gives 0.
        /// </summary>
        public static float VectorToAngle(Vector2 dir)
        {
            if(dir.x == 0)
            {
                if(dir.y > 0)
                {
                    return 90;
                }
                else if(dir.y < 0)
                {
                    return 270;
                }
                else
                {
                    return 0;
                }
            }
            else if(dir.y == 0)
            {
                if(dir.x > 0)
                {
                    return 0;
                }
                else if(dir.x < 0)
                {
                    return 180;
                }
                else
                {
                    return 0;
                }
            }
 
            float len = Mathf.Sqrt(dir.x * dir.x + dir.y * dir.y);
            float astin = Mathf.Asin(dir.y / len) * Mathf.Rad2Deg;
 
            // Asin only covers -90 to 90, so the quadrant is fixed here: (-1, 1) gives 45 and
            // becomes 135, (1, -1) gives -45 and becomes 315, (-1, -1) gives -45 and becomes 225.
            if(dir.y > 0)
            {
                if(dir.x < 0)
                {
                    astin = 180.0f - astin;
                }
            }
            else
            {
                if(dir.x > 0)
                {
                    astin = astin + 360.0f;
                }
                if(dir.x < 0)
                {
                    astin = 180.0f - astin;
                }
            }
 
            return astin;
        }
 
        /// <summary>
        /// Returns the touch with the matching fingerId, or a default Touch at position zero when
        /// none matches.
        /// </summary>
        public static Touch GetTouch(int ID) {
            Touch findTouch = new Touch();
            if (Input.touchCount > 0){
                for(int i=0;i<Input.touches.Length;i++){
                    Touch t = Input.touches[i];
                    if (t.fingerId == ID){
                        findTouch = t;
                        break;
                    }
                }
            }
            return findTouch;
        }
    }
 
    public class Info {
 
        public Vector2 startPoint;
        public Vector2 endPoint;
        public Vector2 direction;
        public float angle;
        public float duration;
        public float speed;
 
        public int index;
 
        public Direction intention;
 
        public enum Direction {
            Up,
            Down,
            Right,
            Left,
            None
        }
 
        /// <summary>
        /// Duration runs from startT to the moment of construction, and speed is the straight-line
        /// distance over that duration.
        /// </summary>
        public Info(Vector2 p1, Vector2 p2, Vector2 dir, float startT, int ind)
        {
            startPoint = p1;
            endPoint = p2;
            direction = dir;
            angle = Helper.VectorToAngle(dir);
 
            duration = Time.realtimeSinceStartup - startT;
            speed = dir.magnitude/duration;
            index = ind;
 
            intention = GetSwipeDirection(direction);
        }
 
        public float GetMagnitude() {
            return (endPoint - startPoint).magnitude;
        }
 
        /// <summary>
        /// Picks the dominant axis; a tie goes to the vertical axis and the zero vector to Down, so
        /// None is never returned. E.g. (3, -5) gives Down.
        /// </summary>
        public Direction GetSwipeDirection(Vector2 dir){
            return Mathf.Abs(dir.x) > Mathf.Abs(dir.y) ? (dir.x > 0 ? Direction.Right : Direction.Left) : (dir.y > 0 ? Direction.Up : Direction.Down);
        }
    }
}
