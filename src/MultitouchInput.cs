/*
 * Routes each screen touch to the InputBase under it. Each frame with touches, Update converts
 * every touch to world space and does a 2D hit test against touchInputMask. It records the hit
 * component with its finger id and calls the down, move, up or exit handler that matches the
 * phase. Components hit in the previous touch frame but not this one get OnTouchExit. A separate
 * focus list, managed by SetFocus, RemoveFocus and ClearFocus, lets FocusedItems drive components
 * by their stored finger id through Touch.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultitouchInput : InputBase {

    public static MultitouchInput Instance;

     public LayerMask touchInputMask;
     /// <summary>
     /// Components hit in the current frame, in touch order. The same component can appear twice
     /// when two fingers hit it.
     /// </summary>
     List<InputBase> touchList;
     List<InputBase> focused;
     /// <summary>
     /// A copy of the previous list, compared against the new one to find components a finger has
     /// left.
     /// </summary>
     InputBase[] touchesOld;
     RaycastHit hit;

     private void Awake() {
          Instance = this;
     }

     void Start()
     {
          focused = new List<InputBase>();
          touchList = new List<InputBase>();
     }

     public void SetFocus(InputBase _focus) {
          focused.Add(_focus);
     }

     public void RemoveFocus(InputBase _focus) {
          focused.Remove(_focus);
     }

     public void ClearFocus() {
          focused.Clear();
     }

     void FocusedItems() {

          // Began doubles as the skip marker here, so this path never sends OnTouchDown to a
          // focused item.
          var phase = TouchPhase.Began;
          var position = new Vector3();

          foreach (var item in focused) {
               foreach (Touch touch in Input.touches) {
                    if (item.GetTouchId() == touch.fingerId) {
                         phase = touch.phase;
                         position = Camera.main.ScreenToWorldPoint(touch.position);
                         break;
                    }
               }
               if (phase != TouchPhase.Began) {
                    Touch(item, phase, position,true);
               }
          }
     }

     /// <summary>
     /// Returns the handler's result. It returns false when input is null or its focus state
     /// differs from the focus argument. Only one phase test can match.
     /// </summary>
     bool Touch(InputBase input, TouchPhase phase, Vector2 point, bool focus = false) {
          if (input != null)
          {
               if (input.IsFocused() == focus)
               {
                   bool ret = false;
                   if (phase == TouchPhase.Began)
                    ret = input.OnTouchDown(point);

                   if (phase == TouchPhase.Ended)
                       ret = input.OnTouchUp(point);

                   if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
                       ret = input.OnTouchMove(point);

                   if (phase == TouchPhase.Canceled)
                       ret = input.OnTouchExit(point);
                   return ret;
               }
          }

          return false;
     }

     void Update() {
          // With no touches, touchesOld stays null and touchList keeps the last entries, so exit
          // detection resumes with the next touch.
          touchesOld = null;
          if (Input.touchCount > 0) {
               touchesOld = new InputBase[touchList.Count];
               touchList.CopyTo(touchesOld);
               touchList.Clear();

               foreach (Touch touch in Input.touches) {
                    var pos = Camera.main.ScreenToWorldPoint(touch.position);

                    // A zero direction makes this a point test at pos. The z value from
                    // ScreenToWorldPoint is dropped when the point becomes a 2D vector.
                    var ray = Physics2D.Raycast(pos, Vector3.zero, 20, touchInputMask);
                    if (ray.transform != null) {
                         var input = ray.transform.gameObject.GetComponent<InputBase>();

                         touchList.Add(input);
                         // The finger id is stored so focus handling can match this component to
                         // its touch later.
                         input.SetTouchId(touch.fingerId);

                         if (touch.phase == TouchPhase.Began) {
                              input.OnTouchDown(ray.point);
                         }

                         if (touch.phase == TouchPhase.Ended) {
                              input.OnTouchUp(ray.point);
                         }

                         if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
                              input.OnTouchMove(ray.point);
                         }

                         if (touch.phase == TouchPhase.Canceled) {
                              input.OnTouchExit(ray.point);
                         }
                    }
               }

               // For example, a finger slides from button A onto button B. A is in touchesOld but
               // not in touchList, so A gets OnTouchExit.
               foreach (var item in touchesOld)
               {
                    if (!touchList.Contains(item))
                    {
                         item.OnTouchExit(this.hit.point);
                    }
               }
          }
     }
}
