/*
 * Runs queued items on background worker threads that all call DoWorkAction. EnqueueTask adds an
 * item under _taskLock and signals an AutoResetEvent; each Set releases at most one waiting
 * worker, which keeps dequeuing until the queue is empty and then waits again. Start must be
 * called to create the workers. Stop sets IsStop, so workers block before taking their next item
 * until Start signals again, and MaxWorkCount can grow or shrink the worker set while running.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace TaldeLix.Infrastructure.Utility
{
    /// <summary>
    /// 简易线程队列处理器
    /// </summary>
    public class QueueTaskHandler<T> where T : class
    {
        /// <summary>
        /// 任务队列
        /// </summary>
        private Queue<T> _tasks = new Queue<T>();
        private object _taskLock = new object();
        private AutoResetEvent _are = new AutoResetEvent(false);
        private List<Thread> _workers = new List<Thread>();
        public bool IsStop { get; private set; }
        public bool IsCompleted
        {
            get
            {
                lock (_taskLock)
                {
                    // Reads both the queue and the worker list under the same lock the setters
                    // use; an item being processed has already left the queue, so only the
                    // workers' ThreadState reflects it here.
                    return _tasks.Count == 0 && !_workers.Any(w => w.ThreadState == System.Threading.ThreadState.Running);
                }
            }
        }

        public int TaskCount
        {
            get
            {
                lock (_taskLock)
                {
                    return _tasks.Count;
                }
            }
        }

        /// <summary>
        /// 工作线程优先级
        /// </summary>
        public ThreadPriority _workPriority;
        /// <summary>
        /// 工作线程优先级
        /// </summary>
        public ThreadPriority WorkPriority
        {
            get { return _workPriority; }
            set
            {
                _workPriority = value;
                lock (_taskLock)
                {
                    foreach (var worker in _workers)
                    {
                        worker.Priority = value;
                    }
                }
            }
        }

        /// <summary>
        /// 工作线程数，默认为1
        /// </summary>
        private int _maxWorkCount;
        /// <summary>
        /// 工作线程数，默认为1
        /// </summary>
        public int MaxWorkCount
        {
            get { return _maxWorkCount; }
            set
            {
                // Zero or negative counts are rejected before anything changes.
                if (value <= 0)
                {
                    throw new Exception("并行处理任务数必须大于0");
                }
                lock (_taskLock)
                {
                    // Shrinking only marks the surplus threads, those after the first value
                    // entries, with the name Remove and drops them from the list; each exits the
                    // next time it reaches the name check in DoWork. Going from 4 to 1 marks three
                    // threads.
                    if (value < _maxWorkCount)
                    {
                        //线程数缩减，结束多余线程
                        List<Thread> removeWorker = _workers.Skip(value).ToList();
                        removeWorker.ForEach((w) =>
                        {
                            w.Name = "Remove";
                            _workers.Remove(w);
                            
                        });
                    }
                    else if (value > _maxWorkCount && _workers.Count > 0)
                    {
                        //线程数增加，添加线程（未启动时由Start按线程数创建）
                        for (int i = _maxWorkCount; i < value; i++)
                        {
                            // Growing adds workers only after Start has created some; before that
                            // only _maxWorkCount changes, and Start creates that many. Going from
                            // 2 to 4 on a started handler creates workers for i = 2 and 3.
                            Thread t = CreateWorker();
                            _workers.Add(t);
                            t.Start();
                        }
                    }
                    _maxWorkCount = value;
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public QueueTaskHandler()
        {
            _maxWorkCount = 1;
            //默认优先级默认
            _workPriority = ThreadPriority.Normal;
        }

        /// <summary>
        /// 线程任务处理方法
        /// </summary>
        /// <returns></returns>
        public Action<T> DoWorkAction { get; set; }


        /// <summary>
        /// 启动线程处理任务
        /// </summary>
        public void Start()
        {
            // Workers are created only on the first Start; later calls just clear IsStop and set
            // the event once, which wakes a single waiting worker.
            if (_workers.Count == 0)
            {
                for (int i = 0; i < MaxWorkCount; i++)
                {
                    _workers.Add(CreateWorker());
                }
                foreach (var t in _workers)
                {
                    t.Start();
                }
            }

            IsStop = false;
            _are.Set();
        }
        /// <summary>
        /// 停止线程队列，等待所有任务处理完毕后才停止，任务队列暂停处理后续任务
        /// </summary>
        public void Stop()
        {
            // Polls once a second while any worker's ThreadState equals Running; workers that see
            // IsStop block before taking another item, so queued items stay in the queue.
            IsStop = true;

            while (_workers.Any(w => w.ThreadState == System.Threading.ThreadState.Running))
            {
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// 添加任务到线程队列
        /// </summary>
        /// <param name="task"></param>
        public void EnqueueTask(T task)
        {
            lock (_taskLock)
            {
                _tasks.Enqueue(task);
            }
            // While stopped, items are queued without a signal, so they wait for Start.
            if (!IsStop)
            {
                _are.Set();
            }
        }

        private void DoWork()
        {
            T taskData;
            while (true)
            {
                if (IsStop)
                {
                    // Stopped workers park here; a Set from Start or from an exiting Remove thread
                    // releases them, one per Set.
                    _are.WaitOne();
                }

                if (Thread.CurrentThread.Name == "Remove")
                {
                    //把唤醒信号交给其余线程
                    _are.Set();
                    break;
                }
                taskData = null;
                lock (_taskLock)
                {
                    if (_tasks.Count > 0)
                    {
                        taskData = _tasks.Dequeue();
                    }
                }
                // A null item looks the same as an empty queue: it is consumed, and the worker
                // waits instead of calling DoWorkAction. With DoWorkAction unset, dequeued items
                // are dropped.
                if (taskData != null)
                {
                    if (DoWorkAction != null)
                    {
                        // Runs outside _taskLock so other workers can dequeue in parallel; an
                        // exception escaping it is not caught in DoWork.
                        DoWorkAction(taskData);
                    }
                }
                else
                {
                    _are.WaitOne();//阻塞线程
                }
            }
        }

        private Thread CreateWorker()
        {
            Thread t = new Thread(DoWork);
            // Background threads do not keep the process alive once the foreground threads end.
            t.IsBackground = true;
            t.Priority = this.WorkPriority;
            return t;
        }
    }
}
