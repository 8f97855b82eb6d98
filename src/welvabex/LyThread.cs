/*
 * Runs actions on the Unity main thread. init records the calling thread as the main thread and
 * creates a hidden, persistent GameObject. That object's coroutine waits each frame until the
 * queue is non-empty, then drains it. post runs an action at once when called on the recorded main
 * thread and otherwise appends it to a mutex-guarded list. If init never recorded a thread, every
 * post is queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Collections;

namespace welvabex
{
	public class LyThread
	{
		static public void init()
		{
			LyThread.MainThreadDispatcher.init();
		}
		
		static public void post(Action action)
		{
			LyThread.MainThreadDispatcher.sendMessage(action);
		}
		
		//MAIN THREAD DISPATCHER
		#region MainThreadDispatcher

		//Thread Safe Main Thread Dispatcher
		internal static class MainThreadDispatcher
		{
			public static List<Action> msgQueue = new List<Action>();

			public static void init()
			{
				if (MainThreadDispatcher.mainThread == null) {
					Thread currentThread = System.Threading.Thread.CurrentThread;
					// The calling thread is refused if it is in a multithreaded apartment, is a
					// thread pool thread, or has a managed id above 1. In that case mainThread
					// stays null and a later init may try again.
					if (currentThread.GetApartmentState () == ApartmentState.MTA || 
						currentThread.ManagedThreadId > 1 || 
						currentThread.IsThreadPoolThread)
					{
						UnityEngine.Debug.Log("Trying to Init a WorkerThread as the MainThread! ");
					}
					else
					{
						MainThreadDispatcher.mainThread = currentThread;
					}
				}
				// Unity's bool conversion of an Object is false once the object is destroyed, so a
				// destroyed helper is rebuilt on the next init.
				if (!MainThreadDispatcher.dispatchHelper)
				{
					createHelperGameObject();
				}
			}
			
			private static void createHelperGameObject()
			{
				GameObject impl = new GameObject("MainThreadDispatchHelper");
				dispatchHelper = impl.AddComponent<MainThreadDispatchHelper>();
				dispatchHelper.hideFlags = impl.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
				UnityEngine.Object.DontDestroyOnLoad(impl);
			}
			
			private static Mutex queueMutex = new Mutex();
			
			private static MainThreadDispatchHelper dispatchHelper = null;
			
			private static Thread mainThread = null;
			
			public static void dispatchMessage()
			{
				// Count is read here without the lock, and the swap under the mutex then takes
				// whatever is queued. Actions run after the mutex is released, so other threads
				// can keep posting while they run. An action that throws is logged, and the rest
				// still run.
				if (msgQueue != null && msgQueue.Count > 0)
				{
					MainThreadDispatcher.queueMutex.WaitOne();
					List<Action> curMsgQueue = msgQueue;
					msgQueue	= new List<Action>();		
					MainThreadDispatcher.queueMutex.ReleaseMutex();

					foreach (Action action in curMsgQueue) {
						try {
							action();
						} catch (Exception e) {
							UnityEngine.Debug.LogError(e);
						}
					}
				}
			}
			public static bool allowDispatch()
			{
				bool allow = false;
				MainThreadDispatcher.queueMutex.WaitOne();
				if( msgQueue.Count > 0)
					allow = true;
				MainThreadDispatcher.queueMutex.ReleaseMutex();

				return allow;
			}

			public static void sendMessage(Action action)
			{
				// Thread-safe MsgQueue
				if (System.Threading.Thread.CurrentThread == MainThreadDispatcher.mainThread)
				{
					action();
				}
				else
				{
					MainThreadDispatcher.queueMutex.WaitOne();
					msgQueue.Add(action);
					MainThreadDispatcher.queueMutex.ReleaseMutex();
				}
			}
		}
		#endregion //MainThreadDispatcher	
		
		internal class MainThreadDispatchHelper : MonoBehaviour
		{
			private Coroutine coroutine;
			void Awake()
			{
				if(coroutine != null)
				{
					StopCoroutine(coroutine);
				}
				coroutine  = StartCoroutine(ThreadDispatch());
			}

			private IEnumerator ThreadDispatch()
			{
				while (true){
					yield return new WaitUntil(LyThread.MainThreadDispatcher.allowDispatch);
					LyThread.MainThreadDispatcher.dispatchMessage();
				}
			}

			void OnDestroy()
			{
				if(coroutine != null)
				{
					StopCoroutine(coroutine);
				}
			}
		}
	}
}
