/*
 * Holds nested helpers of HFA: predicate classes that compare a Uc's OrderStatus against strings
 * from SJ0.Q903 or pass a captured Qjd to SjY.y1hd, and async state machines that carry out HFA's
 * module work. The state machines eg and eh follow the same sequence: raise ubD with true, await
 * P7B calls using the object returned by jbM(), write changes into that object, pass it to
 * jjF.c98, then invoke vbj, call wbr and raise ubD with false. Their int field holds the resume
 * point: -1 running, 0 or 1 suspended at an await, -2 finished.
 */
namespace Wj
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public partial class HFA
    {
        private sealed partial class ed
        {
            /// <summary>
            /// Treats a missing status as a match: a null or empty OrderStatus returns true;
            /// otherwise the status must equal the string Q903 yields for 0x126.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool bsk(Uc m)
            {
                string OrderStatus;
                OrderStatus = m.OrderStatus;
                if (!string.IsNullOrEmpty(OrderStatus))
                {
                    return (OrderStatus == SJ0.Q903(0x126));
                }
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool bsl(Uc m)
            {
                // Unlike bsk, a null or empty OrderStatus gets no special case here; the result is
                // plain string equality with the 0x162a lookup.
                return (m.OrderStatus == SJ0.Q903(0x162a));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool bsm(Uc m)
            {
                // Same plain equality as bsl, against the 0x163c lookup.
                return (m.OrderStatus == SJ0.Q903(0x163c));
            }
        }
        private sealed class ee
        {
            /// <summary>
            /// Set by whoever creates the ee before pNX is called; pNX passes this one value
            /// unchanged to every SjY it tests.
            /// </summary>
            public Qjd qNU;
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool pNX(SjY v)
            {
                return v.y1hd(this.qNU);
            }
        }
        /// <summary>
        /// Depending on activate, awaits either P7B.oKK or P7B.OKb for one Uc, then runs the shared
        /// tail that saves and notifies.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct eg : IAsyncStateMachine
        {
            /// <summary>
            /// Resume point: -1 while running, 0 after suspending on oKK, 1 after suspending on
            /// OKb, -2 once a result or exception has been set.
            /// </summary>
            public int bsn;
            public AsyncTaskMethodBuilder bso;
            public HFA bsq;
            /// <summary>
            /// Chooses the branch: true sends module with ClientId, DeviceId and Modules from jbM()
            /// to oKK; false wraps module alone in a new one-item list for OKb.
            /// </summary>
            public bool activate;
            public Uc module;
            private TaskAwaiter<bool> activateAwaiter;
            private TaskAwaiter deactivateAwaiter;
            void IAsyncStateMachine.MoveNext()
            {
                int num = this.bsn;
                try
                {
                    TaskAwaiter awaiter2;
                    TaskAwaiter<bool> awaiter;
                    HFA.PbC pbc;
                    HFA.tbd tbd2;
                    if (num == 0)
                    {
                        // Resuming at state 0: the saved awaiter is taken and the field reset to
                        // default so the finished task is not held, and the state returns to -1
                        // before GetResult rethrows any failure.
                        awaiter = this.activateAwaiter;
                        this.activateAwaiter = new TaskAwaiter<bool>();
                        this.bsn = num = -1;
                        awaiter.GetResult();
                    }
                    else if (num == 1)
                    {
                        // State 1 resume mirrors state 0 for the non-generic awaiter.
                        awaiter2 = this.deactivateAwaiter;
                        this.deactivateAwaiter = new TaskAwaiter();
                        this.bsn = num = -1;
                        awaiter2.GetResult();
                    }
                    else
                    {
                        // First entry: ubD is copied to a local before the null check, so the
                        // invoke uses the same delegate instance that was checked.
                        pbc = this.bsq.ubD;
                        if (pbc != null)
                        {
                            pbc.Invoke(true);
                        }
                        if (this.activate)
                        {
                            awaiter = P7B.oKK(this.module, this.bsq.jbM().ClientId, this.bsq.jbM().DeviceId, this.bsq.jbM().Modules).GetAwaiter();
                            // If the task is still pending, the state and awaiter are saved and
                            // the builder schedules MoveNext to run again on completion; returning
                            // here leaves handlers holding the true from ubD until that later run.
                            if (!awaiter.IsCompleted)
                            {
                                this.bsn = num = 0;
                                this.activateAwaiter = awaiter;
                                this.bso.AwaitUnsafeOnCompleted<TaskAwaiter<bool>, eg>(ref awaiter, ref this);
                                return;
                            }
                            awaiter.GetResult();
                        }
                        else
                        {
                            awaiter2 = P7B.OKb(new List<Uc> { this.module }).GetAwaiter();
                            if (!awaiter2.IsCompleted)
                            {
                                this.bsn = num = 1;
                                this.deactivateAwaiter = awaiter2;
                                this.bso.AwaitUnsafeOnCompleted<TaskAwaiter, eg>(ref awaiter2, ref this);
                                return;
                            }
                            awaiter2.GetResult();
                        }
                    }
                    // Both branches reach this tail: the jbM() object goes to jjF.c98, then vbj
                    // and wbr run, and ubD(false) is raised last.
                    jjF.c98(this.bsq.jbM());
                    tbd2 = this.bsq.vbj;
                    if (tbd2 != null)
                    {
                        tbd2.Invoke();
                    }
                    this.bsq.wbr();
                    pbc = this.bsq.ubD;
                    if (pbc != null)
                    {
                        pbc.Invoke(false);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception from the awaited calls or the tail lands here and faults the
                    // returned task; ubD(false) is not raised on this path, so handlers keep the
                    // true they received at the start.
                    this.bsn = -2;
                    this.bso.SetException(exception);
                    return;
                }
                // Reached only when no step threw.
                this.bsn = -2;
                this.bso.SetResult();
            }
            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                this.bso.SetStateMachine(stateMachine);
            }
        }
        /// <summary>
        /// Gets an L76 from P7B.oFe using kFH.X5P() and jbM().Mashinename, stores its Id as
        /// DeviceId, then awaits P7B.PFz for that L76 and appends the returned Uc to Modules.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct eh : IAsyncStateMachine
        {
            /// <summary>
            /// Resume point: 0 while waiting on oFe, 1 while waiting on PFz, -1 running, -2 done.
            /// </summary>
            public int bst;
            public AsyncTaskMethodBuilder bsu;
            public HFA bsv;
            private TaskAwaiter<L76> deviceAwaiter;
            private TaskAwaiter<Uc> moduleAwaiter;
            void IAsyncStateMachine.MoveNext()
            {
                int num = this.bst;
                try
                {
                    L76 local;
                    TaskAwaiter<L76> awaiter;
                    TaskAwaiter<Uc> awaiter2;
                    Uc item;
                    HFA.PbC pbc;
                    HFA.tbd tbd2;
                    // State 1 skips the device step entirely and drops through to read the Uc
                    // result; state 0 rejoins at reading the L76 result.
                    if (num == 1)
                    {
                        awaiter2 = this.moduleAwaiter;
                        this.moduleAwaiter = new TaskAwaiter<Uc>();
                        this.bst = num = -1;
                    }
                    else
                    {
                        if (num == 0)
                        {
                            awaiter = this.deviceAwaiter;
                            this.deviceAwaiter = new TaskAwaiter<L76>();
                            this.bst = num = -1;
                        }
                        else
                        {
                            pbc = this.bsv.ubD;
                            if (pbc != null)
                            {
                                pbc.Invoke(true);
                            }
                            awaiter = P7B.oFe(kFH.X5P(), this.bsv.jbM().Mashinename).GetAwaiter();
                            if (!awaiter.IsCompleted)
                            {
                                this.bst = num = 0;
                                this.deviceAwaiter = awaiter;
                                this.bsu.AwaitUnsafeOnCompleted<TaskAwaiter<L76>, eh>(ref awaiter, ref this);
                                return;
                            }
                        }
                        local = awaiter.GetResult();
                        // DeviceId is written before PFz is awaited, so jbM() already carries the
                        // new Id even if PFz later fails.
                        this.bsv.jbM().DeviceId = local.Id;
                        awaiter2 = P7B.PFz(local).GetAwaiter();
                        if (!awaiter2.IsCompleted)
                        {
                            this.bst = num = 1;
                            this.moduleAwaiter = awaiter2;
                            this.bsu.AwaitUnsafeOnCompleted<TaskAwaiter<Uc>, eh>(ref awaiter2, ref this);
                            return;
                        }
                    }
                    item = awaiter2.GetResult();
                    // Modules may be null on first use; a new list is created so Add never meets
                    // null. Each completed run appends one Uc, with no check for one already
                    // present.
                    if (this.bsv.jbM().Modules == null)
                    {
                        this.bsv.jbM().Modules = new List<Uc>();
                    }
                    this.bsv.jbM().Modules.Add(item);
                    // Same tail as eg: save via c98, invoke vbj, call wbr, then raise ubD(false).
                    jjF.c98(this.bsv.jbM());
                    tbd2 = this.bsv.vbj;
                    if (tbd2 != null)
                    {
                        tbd2.Invoke();
                    }
                    this.bsv.wbr();
                    pbc = this.bsv.ubD;
                    if (pbc != null)
                    {
                        pbc.Invoke(false);
                    }
                }
                catch (Exception exception)
                {
                    this.bst = -2;
                    this.bsu.SetException(exception);
                    return;
                }
                this.bst = -2;
                this.bsu.SetResult();
            }
            [DebuggerHidden]
            void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
            {
                this.bsu.SetStateMachine(stateMachine);
            }
        }
        [StructLayout(LayoutKind.Auto)]
        private partial struct ei : IAsyncStateMachine
        {
            public int bsy;
            /// <summary>
            /// ei completes with a string result through bsz, unlike eg and eh, whose builders
            /// carry no result.
            /// </summary>
            public AsyncTaskMethodBuilder<string> bsz;
            /// <summary>
            /// Held as a field so the value survives when MoveNext suspends and later resumes.
            /// </summary>
            public string activationcode64;
            public HFA bta;
        }
    }
}
