using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace Mad{
    /// <summary>
    /// Singleton component that queues posts and gets, sends them one at a time on a background
    /// thread and delivers each answer on the main thread, in Update, through its delegate as
    /// (request id, HTTP status, body). A request that gets no answer at all (no connection, time
    /// out) is delivered with status 0 and the error text as body.
    /// </summary>
    public class MadHttpsObject : MonoBehaviour, IDisposable {
		// Properties
		//--------------------------------------------------------------
		const int TIMEOUT_SEC = 15;
		const string FORM_CONTENT_TYPE = "application/x-www-form-urlencoded";

		static HttpClient _client;

		int _requestId;
		/// <summary>
		/// Each read advances the counter; past int.MaxValue it wraps to 0.
		/// </summary>
		int requestId {
			get {
				int id = Interlocked.Increment(ref _requestId);
				if(id < 0) {
					Interlocked.Exchange(ref _requestId, 0);
					id = 0;
				}
				return id;
			}
		}

		readonly object _requestLock = new object();
		readonly object _responseLock = new object();
		Queue<RequestInfo> _requestInfo = new Queue<RequestInfo>();
		Queue<RequestInfo> _responseInfo = new Queue<RequestInfo>();
		/// <summary>
		/// Each worker runs while this still holds the value it started with; Dispose moves it on.
		/// </summary>
		int _threadGeneration;
		Thread _asyncThread;

		//--------------------------------------------------------------
		// Class
		//--------------------------------------------------------------
		private class RequestInfo {
			public int id;
			public string url;
			/// <summary>
			/// Url-encoded form text for a post; null for a get.
			/// </summary>
			public string form;
			public int status;
			public string resData;
			public Action<int, int, string> resDelegate;
		}

		//--------------------------------------------------------------
		// Instance
		//--------------------------------------------------------------
		static MadHttpsObject _instance = null;
		static GameObject container = null;

		public static MadHttpsObject Instance {
			get {
				bool isNew = false;
				if(_instance == null) {
					_instance = FindObjectOfType(typeof(MadHttpsObject)) as MadHttpsObject;
					isNew = true;
				}

				if(_instance == null) {
					container = new GameObject("MadHttpsObject");
					DontDestroyOnLoad(container);
					_instance = container.AddComponent(typeof(MadHttpsObject)) as MadHttpsObject;
					isNew = true;
				}

				if(isNew) {
					_instance.init();
				}

				return _instance;
			}
		}

		private void init() {
			if(_client == null) {
				_client = new HttpClient();
				_client.Timeout = TimeSpan.FromSeconds(TIMEOUT_SEC);
			}
			lock(_requestLock) {
				if(_asyncThread != null) {
					return;
				}
				int generation = _threadGeneration;
				_asyncThread = new Thread(() => onAsyncWork(generation));
				// A background thread never keeps the process alive, even without Dispose.
				_asyncThread.IsBackground = true;
				_asyncThread.Start();
			}
		}

		//--------------------------------------------------------------
		// Interface
		//--------------------------------------------------------------
		public int post(string url, string form, Action<int, int, string> responseDelegate) {
			return addRequest(url, form ?? string.Empty, responseDelegate);
		}

		public int get(string url, Action<int, int, string> responseDelegate) {
			return addRequest(url, null, responseDelegate);
		}

		/// <summary>
		/// Stops the worker after the request it is sending; requests still queued are dropped. A
		/// later request starts a new worker.
		/// </summary>
		public void Dispose() {
			Thread thread;
			lock(_requestLock) {
				_threadGeneration++;
				_requestInfo.Clear();
				Monitor.PulseAll(_requestLock);
				thread = _asyncThread;
				_asyncThread = null;
			}

			if(thread != null) {
				thread.Join(TimeSpan.FromSeconds(TIMEOUT_SEC));
			}
		}

		private int addRequest(string url, string form, Action<int, int, string> resDelegate) {
			int id = requestId;
			MyDebug.Log("MadHttpsObject addRequest() id : " + id + " " + url);

			init();

			lock(_requestLock) {
				RequestInfo reqInfo = new RequestInfo();
				reqInfo.id = id;
				reqInfo.url = url;
				reqInfo.form = form;
				reqInfo.resDelegate = resDelegate;
				_requestInfo.Enqueue(reqInfo);
				Monitor.Pulse(_requestLock);
			}

			return id;
		}

		//--------------------------------------------------------------
		// Main Thread
		//--------------------------------------------------------------
		/// <summary>
		/// Every answer that has arrived is delivered, in the order the requests were sent. The lock
		/// is not held while a delegate runs, so a delegate may send a new request.
		/// </summary>
		void Update() {
			while(true) {
				RequestInfo resInfo;
				lock(_responseLock) {
					if(_responseInfo.Count == 0) {
						break;
					}
					resInfo = _responseInfo.Dequeue();
				}

				if(resInfo.resDelegate != null) {
					resInfo.resDelegate(resInfo.id, resInfo.status, resInfo.resData);
				}
			}
		}

		void OnDestroy() {
			Dispose();
			if(_instance == this) {
				_instance = null;
			}
		}

		//--------------------------------------------------------------
		// Async Thread
		//--------------------------------------------------------------
		private void onAsyncWork(int generation) {
			while(true) {
				RequestInfo reqInfo;
				lock(_requestLock) {
					while(_requestInfo.Count == 0 && _threadGeneration == generation) {
						Monitor.Wait(_requestLock);
					}
					if(_threadGeneration != generation) {
						return;
					}
					reqInfo = _requestInfo.Dequeue();
				}

				requestProc(reqInfo);

				lock(_responseLock) {
					_responseInfo.Enqueue(reqInfo);
				}
			}
		}

		private void requestProc(RequestInfo reqInfo) {
			try {
				string url = reqInfo.url;
				HttpResponseMessage response;
				if(reqInfo.form == null) {
					response = _client.GetAsync(url).GetAwaiter().GetResult();
				}
				else {
					// The form text is sent as it is, already joined and encoded by the caller.
					StringContent content = new StringContent(reqInfo.form, Encoding.UTF8, FORM_CONTENT_TYPE);
					response = _client.PostAsync(url, content).GetAwaiter().GetResult();
				}

				using(response) {
					reqInfo.status = (int)response.StatusCode;
					reqInfo.resData = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				}
			}
			catch(Exception e) {
				reqInfo.status = 0;
				reqInfo.resData = "request error : " + e.Message;
			}
		}
	}

}
