/*
 * Collects timing records in a concurrent queue and passes them to caller-supplied callbacks on a
 * thread-pool worker. Log queues a record only when a callback is set, and then makes sure the
 * worker is running. The worker wakes every six seconds, drains the queue, and routes each record
 * by whether it has a response or a server time of -1. After more than 100 consecutive empty
 * wake-ups it clears IsInit and exits, and the next Log starts a new worker.
 */
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Response;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace TaldeLix.Infrastructure.ServiceProxy
{
    /// <summary>
    /// 性能日志
    /// </summary>
    public static class PerformanceLoger
    {
        /// <summary>
        /// The tuple holds the invoke time, request, client elapsed, server elapsed and response,
        /// in that order. Log's parameters put the response third, so the order differs.
        /// </summary>
        static ConcurrentQueue<Tuple<DateTime, BaseRequest, long, long, BaseResponse>> TaskCountQueue = new ConcurrentQueue<Tuple<DateTime, BaseRequest, long, long, BaseResponse>>();

        //是否开启监控线程
        public static bool IsInit = false;

        public static Action<DateTime, BaseRequest, long, long, BaseResponse> SaveAction;
        public static Action<DateTime, BaseRequest, long, long, BaseResponse> ServerSaveAction;

        public static void Log(DateTime invokeTime, BaseRequest request, BaseResponse response, long clientElapsed, long serverElapsed)
        {
            // Records are queued only while at least one save callback is set, and the worker
            // starts on first use. The record is queued first, so a worker that is just stopping
            // either sees it or has cleared IsInit for DoWork to start a new one.
            if (SaveAction != null || ServerSaveAction != null)
            {
                TaskCountQueue.Enqueue(new Tuple<DateTime, BaseRequest, long, long, BaseResponse>(invokeTime, request, clientElapsed, serverElapsed, response));
                //开启线程
                DoWork();
            }
        }

        private static void DoWork()
        {
            // Double-checked start: the unlocked test skips the lock on the usual path, and the
            // locked test lets only one caller start the worker.
            if (IsInit) return;
            lock (TaskCountQueue)
            {
                if (IsInit) return;
                IsInit = true;
            }
            // Captured by the worker closure, this counts consecutive wake-ups that found nothing
            // to drain and is reset whenever records are dequeued.
            int emptyQueueCount = 0;
            ThreadPool.QueueUserWorkItem((state) =>
            {
                while (true)
                {
                    Thread.Sleep(6000);
                    while (TaskCountQueue.Count > 0)
                    {
                        emptyQueueCount = 0;
                        Tuple<DateTime, BaseRequest, long, long, BaseResponse> tuple;
                        if (TaskCountQueue.TryDequeue(out tuple))
                        {
                            try
                            {
                                // Records with no response and a server time other than -1 go to
                                // SaveAction; all others go to ServerSaveAction. The two
                                // conditions are exact opposites, so each record reaches at most
                                // one callback.
                                if (SaveAction != null && tuple.Item5 == null && tuple.Item4 != -1)
                                {
                                    SaveAction(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5);
                                }
                                if (ServerSaveAction != null && (tuple.Item5 != null || tuple.Item4 == -1))
                                {
                                    ServerSaveAction(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4, tuple.Item5);
                                }
                            }
                            catch (Exception e) { }
                        }
                    }
                    emptyQueueCount++;
                    //队列连续空次大于100则关闭线程
                    if (emptyQueueCount > 100)
                    {
                        // The worker stops only if the queue is still empty under the same lock
                        // DoWork takes. With 6-second sleeps, that happens after 101 idle
                        // wake-ups, about 606 seconds.
                        lock (TaskCountQueue)
                        {
                            if (TaskCountQueue.Count <= 0)
                            {
                                IsInit = false;
                            }
                        }
                    }
                    // IsInit is cleared only by the block above, so this is the worker's only
                    // exit.
                    if (!IsInit) break;
                }
            });
        }
    }
}
