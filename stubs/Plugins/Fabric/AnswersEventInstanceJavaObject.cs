// Stand-in for the Fabric Answers plug-in (not rebuilt): the event wrapper AnswersSharedInstanceJavaObject.cs logs.
using UnityEngine;

namespace Fabric.Answers.Internal
{
	internal class AnswersEventInstanceJavaObject
	{
		public AndroidJavaObject javaObject;
	}
}
