/*
 * Runs frame-based countdowns. CreateTimer makes a Task that does nothing until Start puts it on
 * its Timer's list. Each Update then advances every listed task by Time.deltaTime and reports
 * progress from 0 to 1 through OnUpdate. When a task reaches its duration, it leaves the list and
 * calls OnComplete; the setters return the task so calls can be chained before Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalroDor.Spiral
{
    public class Timer : MonoBehaviour
    {
        public static Timer instance = null;

        private List<Task> running = new List<Task>();

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            // Iterates over a copy, because finishing tasks remove themselves from the list and
            // callbacks may start new ones.
            foreach (Task task in running.ToArray())
            {
                task.Tick(Time.deltaTime);
            }
        }

        public Task CreateTimer(float duration)
        {
            return new Task(this, duration);
        }

        public class Task
        {
            private Timer timer;
            private float duration;
            private float elapsed;
            private Action<float> onUpdate;
            private Action onComplete;

            public Task(Timer timer, float duration)
            {
                this.timer = timer;
                this.duration = duration;
            }

            public Task OnUpdate(Action<float> action)
            {
                onUpdate = action;
                return this;
            }

            public Task OnComplete(Action action)
            {
                onComplete = action;
                return this;
            }

            public void Start()
            {
                timer.running.Add(this);
            }

            internal void Tick(float deltaTime)
            {
                // Elapsed time is capped at duration, so the last progress is exactly 1: duration
                // 1, elapsed 0.9 and delta 0.3 give 1.0, not 1.2.
                elapsed = Math.Min(elapsed + deltaTime, duration);
                onUpdate?.Invoke(elapsed / duration);
                if (elapsed >= duration)
                {
                    timer.running.Remove(this);
                    onComplete?.Invoke();
                }
            }
        }
    }
}
