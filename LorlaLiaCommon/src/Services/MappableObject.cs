/*
 * Data-free marker attribute for classes, repeatable and not inherited.
 */
using System;

namespace LorlaLiaCommon.Services{ 

	[AttributeUsage(AttributeTargets.Class,Inherited=false,AllowMultiple=true)]
	public sealed class MappableObject : Attribute {
		public MappableObject() {}
	}
}
