using System;

namespace JetBrains.Annotations
{
  /// <summary>
  /// When applied to target attribute, specifies a requirement for any type marked
  /// with the target attribute to implement or inherit specific type or types.
  /// <para>For example, ReSharper checks each type marked with [MeansImplicitUse] attribute, to match that the type only inherits classes marked with either [UsedImplicitly]
  /// or [NoImplicitUse].</para>
  /// <example>
  /// <code>
  /// [MeansImplicitUse]
  /// [BaseTypeRequired(typeof(IEnumerable))]
  /// public class AbstractAttribute: Attribute
  /// {}
  /// 
  /// [UsedImplicitly]
  /// public class NotForSerialization : AbstractAttribute
  /// {}
  /// </code>
  /// </example>
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
  [BaseTypeRequired(typeof(Attribute))]
  public sealed class BaseTypeRequiredAttribute : Attribute
  {
    /// <summary>
    /// Initializes new instance of BaseTypeRequiredAttribute
    /// </summary>
    /// <param name="baseType">Type which must be a base type of the target type.</param>
    public BaseTypeRequiredAttribute(Type baseType)
    {
      // The constructor wraps its single argument as a one-element array. AllowMultiple lets a
      // class carry several of these attributes, one per required type.
      BaseTypes = new[] { baseType };
    }
    public Type[] BaseTypes { get; private set; }
  }
}
