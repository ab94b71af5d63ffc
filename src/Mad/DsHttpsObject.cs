/*
 * Sends POST calls to one HTTPS endpoint one at a time on a background thread and returns their
 * results to callers from a coroutine on Unity's main thread. post adds a RequestInfo to a locked
 * request list and returns its id. The worker thread takes the oldest entry, passes the payload
 * through MadUtil.MadCrypt, posts it form-encoded, decodes the reply and moves the entry to a
 * locked response list. The coroutine removes one response per interval and calls that request's
 * delegate with the id and either the decoded text or a string starting "request error : ". The
 * first access to Instance creates the object and runs init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Net;
using System.Net.Security;
using System;
using System.IO;

namespace Mad{
    public class DsHttpsObject: MonoBehaviour, IDisposable {
		// Properties
		//--------------------------------------------------------------
		public delegate void ResponseDelegate(int id, string resData);
		public static ResponseDelegate OnResponse = null;

		const int _ivSize = 32;
		/// <summary>
		/// This key stores each request's function name in its extra info, and getRequestPostData
		/// reads the name back under it.
		/// </summary>
		const string RALVAREN_FUNCNAME_KEY = "dsFuncName";
		
		string _reqUrl = "https://pf.gameservice.example";
		string _serviceName = "madTest";
		string _ralvarenKey = "YOUR_ENCRYPTION_KEY";
		int _requestId;
		/// <summary>
		/// Every read increments the counter, so addRequest reads it exactly once per request. Once
		/// the value passes int.MaxValue it wraps negative and is reset, so the sequence continues
		/// MaxValue, 0, 1.
		/// </summary>
		int requestId {
			get {
				_requestId++;
				if(_requestId < 0)
				{
					_requestId = 0;
				}

				return _requestId;
			}
		}
		/// <summary>
		/// getRequestPostData clears and refills this builder for each request, and it runs on the
		/// worker thread.
		/// </summary>
		System.Text.StringBuilder reqStr = new System.Text.StringBuilder();
		List<RequestInfo> _requestInfo;
		List<RequestInfo> _responseInfo;
		/// <summary>
		/// Both loops use this interval as their pause: the worker sleeps it in milliseconds and
		/// the coroutine waits it in seconds. A new value takes effect on each loop's next pass.
		/// </summary>
		float _requestTermTime = 1.0f;
		public float requestTermTime {
			get {
				return _requestTermTime;
			}
			set {
				_requestTermTime = value;
			}
		}
		/// <summary>
		/// requestProc uses this buffer to copy the response stream in chunks of up to 4096 bytes.
		/// </summary>
		byte[] _tempBuffer;
		/// <summary>
		/// stopAsyncThread sets this flag, and the worker checks it at the top of each pass, so the
		/// worker exits only after its current request and sleep.
		/// </summary>
		bool _isThreadStop;
		Thread _asyncThread;

		//--------------------------------------------------------------
		// CallBack
		//--------------------------------------------------------------
		static RemoteCertificateValidationCallback certificateValidationCallback;
		

		//--------------------------------------------------------------
		// Class
		//--------------------------------------------------------------
		private class RequestInfo : IDisposable {
			/// <summary>
			/// -1 marks an entry built without an id. addRequest always gives a counter value.
			/// </summary>
			public int id = -1;
			public string reqData;
			public string resData;
			public ResponseDelegate resDelegate;
			
			/// <summary>
			/// These are extra string values attached to a request. addRequest stores the function
			/// name here.
			/// </summary>
			Dictionary<string, string> reqAddInfo;
			public RequestInfo(int id, string reqData, string resData, ResponseDelegate resDelegate) {
				this.id = id;
				this.reqData = reqData;
				this.resData = resData;
				this.resDelegate = resDelegate;
			}

			/// <summary>
			/// Entries leave both lists through this copy. Empty strings become null in the copy.
			/// The source must have reqAddInfo, which every entry built by addRequest has.
			/// </summary>
			public RequestInfo(RequestInfo reqInfo) {
				this.id = reqInfo.id;
				if(string.IsNullOrEmpty(reqInfo.reqData) == false) {
					this.reqData = string.Copy(reqInfo.reqData);
				}
				if(string.IsNullOrEmpty(reqInfo.resData) == false) {
					this.resData = string.Copy(reqInfo.resData);
				}

				this.resDelegate = reqInfo.resDelegate;
				this.reqAddInfo = new Dictionary<string, string>(reqInfo.reqAddInfo);
			}

			public void addRequestAddInfo(string key, string info) {
				if(this.reqAddInfo == null) {
					this.reqAddInfo = new Dictionary<string, string>();
				}

				// Dictionary.Add throws if the key is already present, so each key can be added
				// once.
				this.reqAddInfo.Add(key, info);
			}

			public void removeRequestAddInfo(string key) {
				if(this.reqAddInfo == null) {
					return;
				}
				if(this.reqAddInfo.ContainsKey(key) == false) {
					return;
				}
				this.reqAddInfo.Remove(key);
			}

			public string getRequestAddInfo(string key) {
				if(this.reqAddInfo == null) {
					return null;
				}

				// This returns null when no extras exist, but the indexer throws when the key is
				// missing.
				return this.reqAddInfo[key];
			}

			public void Dispose() {
				this.reqData = null;
				this.resData = null;
				if(this.reqAddInfo != null) {
					this.reqAddInfo.Clear();
					this.reqAddInfo = null;
				}
			}
		}





		//--------------------------------------------------------------
		// Instance
		//--------------------------------------------------------------
		static DsHttpsObject _instance = null;
		/// <summary>
		/// This object is created only when no DsHttpsObject exists in the scene, and it is kept
		/// across scene loads.
		/// </summary>
		static GameObject container = null;

		//--------------------------------------------------------------
		// MonoBehaviour Method
		//--------------------------------------------------------------
		public static DsHttpsObject Instance {
			// init runs only when _instance was null on entry: on first access, or after Unity
			// destroyed the previous object. This is true both for an object found in the scene
			// and for a newly created one.
			get {
				bool isNew = false;
				if(_instance == null) {
					_instance = FindObjectOfType(typeof(DsHttpsObject)) as DsHttpsObject;
					isNew = true;
				}

				if(_instance == null) {
					container = new GameObject("DsHttpsObject");
					DontDestroyOnLoad(container);
					_instance = container.AddComponent(typeof(DsHttpsObject)) as DsHttpsObject;
					isNew = true;
				}

				if(isNew) {
					_instance.init();
				}

				return _instance;
			}
		}

		private void init() {
			// The callback is process-wide on ServicePointManager and accepts a server certificate
			// only when no SSL policy errors are reported. The delegate is cached in a static
			// field so later inits reuse it.
			ServicePointManager.ServerCertificateValidationCallback = DsHttpsObject.certificateValidationCallback ?? (DsHttpsObject.certificateValidationCallback = (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => {
                return sslPolicyErrors == SslPolicyErrors.None;
			});
			// The lists must exist before the worker starts, because the worker reads the request
			// list on its first pass.
			_requestId = 0;
			initRequestInfo();
			initResponseInfo();
			initAsyncThread();
			StartCoroutine(onMainThreadWork());
		}
		//--------------------------------------------------------------
		// Interface
		//--------------------------------------------------------------
		public void Dispose() {
			// Join blocks the caller until the worker finishes its current request and sleep.
			stopAsyncThread();
		}

		void OnDestroy() {
			Dispose();
		}

		private HttpWebRequest getRequest() {
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(_reqUrl);
			httpWebRequest.Method = "POST";
			httpWebRequest.ContentType = "application/x-www-form-urlencoded";
			return httpWebRequest;
		}

		/// <summary>
		/// This returns the queued id, or -1 when that id is still waiting in the request list.
		/// </summary>
		public int post(string dsFuncName, string reqPlainData, ResponseDelegate responseDelegate) {
			return addRequest(dsFuncName, reqPlainData, responseDelegate);
		}
		
		private void initRequestInfo() {
			_requestInfo = new List<RequestInfo>();
		}

		/// <summary>
		/// The function name travels in the entry's extras. The plain payload is encoded later, on
		/// the worker thread.
		/// </summary>
		private int addRequest(string functionName, string reqPlainData, ResponseDelegate resDelegate) {
			int id = requestId;
			MyDebug.Log("addRequest() id : " + id);
			// The lookup takes the request lock, as the worker thread may be removing entries.
			if(hasRequestWithId(id)) {
                MyDebug.Log("이전에 요청한 아직 처리중인 아이디입니다. (id : " + id + ")");
                return -1;
			}
			lock(DsHttpsObject._requestLock) {
				RequestInfo reqInfo = new RequestInfo(id, reqPlainData, null, resDelegate);
				reqInfo.addRequestAddInfo(RALVAREN_FUNCNAME_KEY, functionName);
				_requestInfo.Add(reqInfo);
			}
			
			return id;
		}

		/// <summary>
		/// This returns a copy of the oldest request and removes the original, or null when the
		/// list is empty. Only the worker thread calls it.
		/// </summary>
		private RequestInfo getRequestInfo() {
			RequestInfo reqInfo = null;
			if(hasRequestData() == false) {
				return reqInfo;
			}
			
			lock(DsHttpsObject._requestLock) {
				reqInfo = new RequestInfo(_requestInfo[0]);
				_requestInfo.RemoveAt(0);
			}

			return reqInfo;
		}

		private bool hasRequestData() {
			return _requestInfo.Count > 0;
		}

		private bool hasRequestWithId(int id) {
			lock(DsHttpsObject._requestLock) {
				return _requestInfo.Exists(x => x.id == id);
			}
		}
		

		
		private void initResponseInfo() {
			_responseInfo = new List<RequestInfo>();
		}

		/// <summary>
		/// This always reports success.
		/// </summary>
		private bool addResponse(RequestInfo resInfo) {
			lock(DsHttpsObject._responseLock) {
				_responseInfo.Add(resInfo);
			}
			return true;
		}

		/// <summary>
		/// This returns a copy of the oldest response and removes the original, or null when the
		/// list is empty.
		/// </summary>
		private RequestInfo getResponseInfo() {
			RequestInfo resInfo = null;
			if(hasResponseData() == false) {
				return resInfo;
			}
			
			lock(DsHttpsObject._responseLock) {
				resInfo = new RequestInfo(_responseInfo[0]);
				_responseInfo.RemoveAt(0);
			}

			return resInfo;
		}

		private bool hasResponseData() {
			return _responseInfo.Count > 0;
		}

		private bool hasResponseInfoWithId(int id) {
			return _responseInfo.Exists(x => x.id == id);
		}

        
		
		//--------------------------------------------------------------
		// Main Thread
		//--------------------------------------------------------------
		static object _requestLock = new object();
		static object _responseLock = new object();
		/// <summary>
		/// Each pass delivers at most one response. The nested lock in getResponseInfo re-enters
		/// the same monitor, which C# allows. The delegate runs while _responseLock is held, so the
		/// worker's addResponse waits until the callback returns.
		/// </summary>
		protected IEnumerator onMainThreadWork() {
			RequestInfo reqInfo;
			while(true) {
				lock(DsHttpsObject._responseLock) {
					if(_responseInfo.Count > 0) {
						reqInfo = getResponseInfo();
						if(reqInfo.resDelegate != null) {
							reqInfo.resDelegate(reqInfo.id, reqInfo.resData);
						}
					}
				}
				yield return new WaitForSeconds(requestTermTime);
			}
		}






		//--------------------------------------------------------------
		// Async Thread
		//--------------------------------------------------------------
		private void initAsyncThread() {
			// The buffer is allocated before the thread starts because requestProc reads into it.
			_tempBuffer = new byte[4096];
			ThreadStart threadStart = new ThreadStart(onAsyncWork);
			_asyncThread = new Thread(threadStart);
			_asyncThread.Start();
		}

		private void stopAsyncThread() {
			MyDebug.Log("stopAsyncThread() ");
			_isThreadStop = true;

			if(_asyncThread != null) {
				_asyncThread.Join();
				_asyncThread = null;
			}
		}
		/// <summary>
		/// Each pass handles at most one request. Only a WebException is caught, and it is turned
		/// into an error response so the caller's delegate still runs.
		/// </summary>
		private void onAsyncWork() {
			RequestInfo reqInfo;

			while(_isThreadStop == false)
			{
				if(hasRequestData())
				{
					reqInfo = getRequestInfo();
					try {
						requestProc(reqInfo);
					} catch(WebException e) {
						reqInfo.resData = "request error : " + e.Message;
						addResponse(reqInfo);
					}
				}
				// The default 1.0 second becomes a 1000 ms sleep, taken whether or not a request
				// was sent.
				Thread.Sleep((int)(_requestTermTime * 1000));
			}
		}

		private void requestProc(RequestInfo reqInfo) {
			byte[] requestPostData = getRequestPostData(reqInfo);
			HttpWebRequest httpWebRequest = getRequest();
			// The length is set before the body stream is opened and written.
			httpWebRequest.ContentLength = requestPostData.Length;
			using (Stream postStream = httpWebRequest.GetRequestStream()) {
                postStream.Write(requestPostData, 0, requestPostData.Length);
            }
            
			string resStr;
			// GetResponse throws WebException for most non-success statuses; onAsyncWork answers
			// it as a request error.
			HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
			if (response != null) {
				// This catches statuses that GetResponse returns without throwing but that are not
				// 200, such as 204.
				if (response.StatusCode != HttpStatusCode.OK) {
					reqInfo.resData = "request error : response code == " + response.StatusCode;
					addResponse(reqInfo);
					return;
				}

                using (MemoryStream memoryStream = new MemoryStream()) {
					using (Stream resStream = response.GetResponseStream()) {
						int readLength = 0;
						// Read returns 0 at the end of the stream, which ends the copy.
						while ((readLength = resStream.Read(_tempBuffer, 0, _tempBuffer.Length)) != 0) {
							memoryStream.Write(_tempBuffer, 0, readLength);
						}
					}

					// An empty body is reported as an error instead of being decoded.
					if(memoryStream.Length > 0) {
                        resStr = System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
					} else {
						reqInfo.resData = "request error : response length <= 0";
						addResponse(reqInfo);
						return;
					}
					
					reqInfo.resData = getResponseData(resStr);
					addResponse(reqInfo);
				}
			}
			else {
				reqInfo.resData = "request error : response == null";
				addResponse(reqInfo);
			}
		}
		




		//--------------------------------------------------------------
		// Util Method
		//--------------------------------------------------------------
		byte[] getRequestPostData(RequestInfo reqInfo) {
			// The body has the form serviceName=…&function=…&data=…&length=…. The length field is
			// the character count of the plain payload, not the length of the encoded text.
			string cryptedReqData = MadUtil.MadCrypt.AESEncrypt256(reqInfo.reqData, _ralvarenKey, _ivSize);
			// Setting Length to 0 empties the shared builder before it is reused.
			reqStr.Length = 0;
			reqStr.Append("serviceName=");
			reqStr.Append(_serviceName);
			reqStr.Append("&function=");
			reqStr.Append(reqInfo.getRequestAddInfo(RALVAREN_FUNCNAME_KEY));
			reqStr.Append("&data=");
			reqStr.Append(cryptedReqData);
			reqStr.Append("&length=");
			reqStr.Append(reqInfo.reqData.Length);
			
			return System.Text.Encoding.UTF8.GetBytes(reqStr.ToString());
		}


		/// <summary>
		/// This reverses the request encoding with the same key and size.
		/// </summary>
		string getResponseData(string resCryptedData) {
			return MadUtil.MadCrypt.AESDecrypt256(resCryptedData, _ralvarenKey, _ivSize);
		}
	}

}
