/*
 * Turns a sibling Behaviour off as soon as none of the object's renderers is visible, and back on
 * when one becomes visible. Each renderer below the object gets a VisibleEventCacher that adjusts
 * one shared visible count. Update disables at once, but only queues re-enabling in a single
 * static ActivatorController. That controller's LateUpdate enables a limited number per frame,
 * newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Optimisation
{
    public class AnimatorSoftCuller : MonoBehaviour
    {
        private Behaviour _animator;
        private static ActivatorController _controller;

        private int _visibleRendererCount
        {
            get => _count;
            set => _count = Math.Max(0, value);
        }

        private int _count;

        private bool isAnimatorActive;
        private bool isNeedToActivate;

        private void Start()
        {
            // Takes the first Behaviour on this object other than the culler itself; without one,
            // no cachers are added and nothing is culled.
            var animator = GetComponents<Behaviour>()
                .Where(b => b != this)
                .FirstOrDefault();
            if (animator == null) return;
            // All cullers share one controller, created by whichever starts first; its OnDestroy
            // clears the static so the next Start builds a new one.
            if (_controller == null)
            {
                _controller = new GameObject("ActivatorController").AddComponent<ActivatorController>();
                _controller.Initialize(200);
            }

            Init(animator);
        }

        private void Init(Behaviour animator)
        {
            _animator = animator;
            isAnimatorActive = _animator.enabled;
            var renderers = gameObject.GetComponentsInChildren<Renderer>(true);
            foreach (var renderer in renderers)
            {
                var cacher = renderer.gameObject.AddComponent<VisibleEventCacher>();
                cacher.Initialize(this, renderer);
            }
        }

        private void Update()
        {
            // Example: two visible renderers dropping to one (count 2 to 1) changes nothing; at
            // zero the behaviour is disabled this frame, while rising to one only flags and
            // queues.
            if (isAnimatorActive != (_visibleRendererCount > 0))
            {
                isAnimatorActive = _visibleRendererCount > 0;
                isNeedToActivate = isAnimatorActive;
                if (isAnimatorActive)
                    _controller.Add(this);
                else
                    _animator.enabled = false;
            }
        }

        private bool ActivateAnimator()
        {
            // A culler can be pushed several times or turn invisible before its turn; the cleared
            // flag makes those stale entries return false, so they don't use up the frame's
            // budget.
            if (isNeedToActivate == false)
                return false;

            isNeedToActivate = false;
            _animator.enabled = true;
            return true;
        }

        private class VisibleEventCacher : MonoBehaviour
        {
            private AnimatorSoftCuller _parent;

            private void OnBecameVisible()
            {
                _parent._visibleRendererCount++;
            }

            private void OnBecameInvisible()
            {
                _parent._visibleRendererCount--;
            }

            public void Initialize(AnimatorSoftCuller parent, Renderer renderer)
            {
                _parent = parent;
                if (renderer.isVisible)
                    OnBecameVisible();
            }
        }

        private class ActivatorController : MonoBehaviour
        {
            public void Initialize(int max)
            {
                var maxCultures = 30;
                ActivateInFrame = max;
                stack = new Stack<AnimatorSoftCuller>(max * maxCultures);
            }

            internal void Add(AnimatorSoftCuller culler)
            {
                stack.Push(culler);
            }

            private Stack<AnimatorSoftCuller> stack;

            private int ActivateInFrame = 10;

            private void LateUpdate()
            {
                var activatedCount = 0;
                while (stack.Count > 0 && activatedCount < ActivateInFrame)
                    if (stack.Pop().ActivateAnimator())
                        activatedCount++;
            }

            private void OnDestroy()
            {
                _controller = null;
            }
        }
    }
}
