using UnityEngine;

namespace Fabric.Answers.Internal
{
	/// <summary>
	/// Wraps the underlying Android Answers <c>SharedInstanceJavaObject</c> object.
	/// </summary>
	internal class AnswersSharedInstanceJavaObject
	{
		private AndroidJavaObject javaObject;

		/// <summary>
		/// Initializes a new instance of the <see cref="Fabric.Answers.Internal.AnswersSharedInstanceJavaObject"/> class.
		/// </summary>
		public AnswersSharedInstanceJavaObject()
		{
			AndroidJavaClass answersClass = new AndroidJavaClass("com.crashlytics.android.answers.Answers");
			// Fetches the Answers singleton through JNI once, when this wrapper is built.
			javaObject = answersClass.CallStatic<AndroidJavaObject>("getInstance");
		}

		/// <summary>
		/// Logs an Answers event object
		/// </summary>
		/// <param name="methodName">Method name.</param>
		/// <param name="eventInstance">Event instance.</param>
		public void Log(string methodName, AnswersEventInstanceJavaObject eventInstance)
		{
			// methodName must name a Java method on the Answers instance that accepts the event
			// object. Nothing here checks it.
			javaObject.Call(methodName, eventInstance.javaObject);
		}
	}
}
