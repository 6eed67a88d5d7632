using System;

namespace JetBrains.Annotations
{
  /// <summary>
  /// Indicates that marked element should be localized or not.
  /// <example>
  /// <code>
  /// [LocalizationRequiredAttribute(true)]
  /// public class Foo {
  ///   private string str = "my string"; // Warning: Localizable string
  /// }
  /// </code>
  /// </example>
  /// </summary>
  [AttributeUsage(AttributeTargets.All, Inherited = true)]
  public sealed class LocalizationRequiredAttribute : Attribute
  {
    /// <summary>
    /// Initializes new instance of LocalizationRequiredAttribute
    /// </summary>
    public LocalizationRequiredAttribute() : this(true)
    {
    }

    /// <summary>
    /// Initializes new instance of LocalizationRequiredAttribute
    /// </summary>
    /// <param name="required"><c>true</c> if element should be localized; otherwise, <c>false</c>.</param>
    public LocalizationRequiredAttribute(bool required)
    {
      Required = required;
    }
    [UsedImplicitly]
    public bool Required { get; private set; }

    #region object overrides
    /// <summary>
    /// Two instances are equal when their Required flags match.
    /// </summary>
    public override bool Equals(object obj)
    {
      var attribute = obj as LocalizationRequiredAttribute;
      return attribute != null && attribute.Required == Required;
    }

    public override int GetHashCode()
    {
      // The base hash is used here, so equal instances may still hash differently.
      return base.GetHashCode();
    }
    #endregion
  }

  /// <summary>
  /// Indicates that the function argument should be string literal and match one of the parameters of the caller function.
  /// <para>For example, ReSharper annotates the parameter of <see cref="System.ArgumentNullException"/></para>
  /// <example><code>
  /// void Foo(string param) {
  ///   if (param == null)
  ///     throw new ArgumentNullException("par"); // Warning: Cannot resolve symbol
  /// }
  /// </code></example>
  /// </summary>
  [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, Inherited = true)]
  public sealed class StringFormatMethodAttribute : Attribute
  {
    /// <summary>
    /// Initializes new instance of StringFormatMethodAttribute.
    /// </summary>
    /// <param name="formatParameterName">Specifies which parameter of the annotated method should be treated as format-string</param>
    public StringFormatMethodAttribute(string formatParameterName)
    {
       
      FormatParameterName = formatParameterName;
    }

    /// <summary>
    /// Gets format parameter name
    /// </summary>
    [UsedImplicitly]
    public string FormatParameterName { get; private set; }
  }

  /// <summary>
  /// Indicates that the function argument should be a string literal
  /// and match one of the parameters of the caller function.
  /// <para>For example, ReSharper checks the value passed to the methods like this:</para>
  /// <example>
  /// <code>
  ///  public void Foo(string parameterName) {
  ///    ArgumentException(parameterName: "paramName");
  ///    // Warning: Cannot resolve symbol
  ///  }
  /// </code>
  /// </example>
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
  public sealed class InvokerParameterNameAttribute : Attribute
  { }
}
