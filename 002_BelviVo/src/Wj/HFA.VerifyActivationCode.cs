namespace Wj
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    public partial class HFA
    {
        /// <summary>
        /// State machine of an offline activation: it runs VerifyActivationCodeAsync for
        /// activationcode64. State 0 resumes after the verification, -2 marks it finished.
        /// </summary>
        private partial struct ei
        {
            private TaskAwaiter<string> verifyAwaiter;
            void IAsyncStateMachine.MoveNext()
            {
                int num = this.bsy;
                string result;
                try
                {
                    TaskAwaiter<string> awaiter;
                    if (num == 0)
                    {
                        awaiter = this.verifyAwaiter;
                        this.verifyAwaiter = new TaskAwaiter<string>();
                        this.bsy = num = -1;
                    }
                    else
                    {
                        awaiter = this.bta.VerifyActivationCodeAsync(this.activationcode64).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            this.bsy = num = 0;
                            this.verifyAwaiter = awaiter;
                            this.bsz.AwaitUnsafeOnCompleted<TaskAwaiter<string>, ei>(ref awaiter, ref this);
                            return;
                        }
                    }
                    result = awaiter.GetResult();
                }
                catch (Exception exception)
                {
                    this.bsy = -2;
                    this.bsz.SetException(exception);
                    return;
                }
                this.bsy = -2;
                this.bsz.SetResult(result);
            }
            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                this.bsz.SetStateMachine(stateMachine);
            }
        }
    }
}
