using System;

namespace JetBrains.Annotations
{
	/// <summary>
	/// <para>ReSharper annotation.</para>
	/// <para>Specify which entity should be marked as <tt>ImplicitlyUsed</tt> if annotated symbol is marked with <see cref="MeansImplicitUseAttribute"/>.</para>
	/// </summary>
	[Flags]
	public enum ImplicitUseKindFlags
	{	
		/// <summary>Only entity marked with attribute considered used.</summary>
		Default = 7, //Access | Assign | InstantiatedWithFixedConstructorSignature
	
		/// <summary>Symbol is considered used when it is read (vs. Write-only).</summary>
		Access = 1,
	
		/// <summary>Symbol is considered used when it is assigned, incremented, etc (vs. Read-only).</summary>
		Assign = 2,
	
		/// <summary>In C# class symbol is considered used if it is instantiated ('new ClassType(params)') no matter what contructor is used. Can be applied to class or struct.</summary>
		InstantiatedWithFixedConstructorSignature = 4,
	
		/// <summary>In C# class symbol is considered used if it is instantiated ('new ClassType(params)') with concrete contructor. Can be applied to class or struct.</summary>
		InstantiatedNoFixedConstructorSignature = 8
	}
}
