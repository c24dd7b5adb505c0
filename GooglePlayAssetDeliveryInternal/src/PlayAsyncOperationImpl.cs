using System;
using UnityEngine;

namespace Google.Play.Common.Internal
{
    /// <summary>
    /// An operation that a coroutine can yield on. It completes once, with a result or an error, and
    /// then raises Completed; a handler added after that is called at once.
    /// </summary>
    public class PlayAsyncOperationImpl<TResult, TError> : CustomYieldInstruction
    {
        private Action<PlayAsyncOperationImpl<TResult, TError>> completed;

        public bool IsDone { get; private set; }

        public bool IsError { get; private set; }

        public TError Error { get; private set; }

        public TResult Result { get; private set; }

        public virtual bool IsSuccessful => IsDone && !IsError;

        public override bool keepWaiting => !IsDone;

        public event Action<PlayAsyncOperationImpl<TResult, TError>> Completed
        {
            add
            {
                if (IsDone) value(this);
                else completed += value;
            }
            remove { completed -= value; }
        }

        public void SetResult(TResult result)
        {
            Result = result;
            Complete();
        }

        public void SetError(TError error)
        {
            Error = error;
            IsError = true;
            Complete();
        }

        private void Complete()
        {
            if (IsDone) return;
            IsDone = true;
            completed?.Invoke(this);
            completed = null;
        }
    }
}
