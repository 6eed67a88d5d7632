using System;

namespace JetBrains.Annotations
{
	/// <summary>
	/// <para>ReSharper annotation.</para>
	/// <para>Specify what is considered used implicitly if annotated symbol is marked with <see cref="MeansImplicitUseAttribute"/>.</para>
	/// </summary>
	[Flags]
	public enum ImplicitUseTargetFlags
	{
		/// <summary>Members of entity marked with attribute are considered used.</summary>
		Default = 1, //Itself
	
		/// <summary>Symbol marked for being the entity is considered used.</summary>
		Itself = 1,
	
		/// <summary>Members within entity marked with attribute are considered used.</summary>
		Members = 2,
	
		/// <summary>Both symbol marked for being the entity and members within entity marked with attribute are considered used.</summary>
		WithMembers = 3
	}
}
