/*
 * Data-free marker attribute for properties, repeatable and not inherited.
 */
using System;

namespace LorlaLiaCommon.Services{ 

	[AttributeUsage(AttributeTargets.Property,Inherited=false,AllowMultiple=true)]
	public sealed class MappableProperty : Attribute {
		public MappableProperty() {}
	}

}
