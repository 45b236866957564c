/*
 * Declares marker attributes that describe code contracts, such as nullability, purity,
 * localization and ASP.NET MVC roles, for static analysis. They hold at most a value set by a
 * constructor and change no run-time behaviour by themselves. Each AttributeUsage limits where a
 * marker may be placed, and the compiler rejects it elsewhere.
 */
using System;

namespace SmartDeviceCommunicator.Annotations
{
    /// <summary>
    /// Indicates that the value of the marked type (or its derivatives) cannot be compared using '==' or '!=' operators and <c>Equals()</c>
    /// should be used instead. However, using '==' or '!=' for comparison with <c>null</c> is always permitted.
    /// </summary>
    /// <example><code>
    /// [CannotApplyEqualityOperator]
    /// class NoEquality { }
    /// class UsesNoEquality {
    ///     void Test() {
    ///         var ca1 = new NoEquality();
    ///         var ca2 = new NoEquality();
    ///         if (ca1 != null) { // OK
    ///             bool condition = ca1 == ca2; // Warning
    ///         }
    ///     }
    /// }
    /// </code></example>
    [AttributeUsage(
      AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Struct)
    ]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute { }

    /// <summary>
    /// When applied to a target attribute, specifies a requirement for any type marked
    /// with the target attribute to implement or inherit specific type or types.
    /// </summary>
    /// <example><code>
    /// [BaseTypeRequired(typeof(IComponent))] // Specify requirement
    /// public class ComponentAttribute : Attribute { }
    /// 
    /// [Component] // ComponentAttribute requires implementing IComponent interface
    /// public class MyComponent : IComponent { }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// Takes the required base type. Because the class allows multiple use, a marker can demand
        /// several base types by repeating it. The [BaseTypeRequired(typeof(Attribute))] on this
        /// class itself requires anything it marks to be an attribute class.
        /// </summary>
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            // Stored as given; [NotNull] is only a declaration, and nothing here rejects a null
            // argument.
            BaseType = baseType;
        }

        /// <summary>
        /// The private setter fixes the value at construction, so readers see exactly the type
        /// given in the attribute usage.
        /// </summary>
        [NotNull]
        public Type BaseType { get; private set; }
    }

    /// <summary>
    /// Indicates that the value of the marked element could be <c>null</c>.
    /// </summary>
    /// <example><code>
    /// [CanBeNull]
    /// public object Test() { return null; }
    /// public void UseTest() {
    ///   var p = Test();
    ///   var s = p.ToString(); // Warning: Possible 'System.NullReferenceException'
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event |
        AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.GenericParameter)]
    public sealed class CanBeNullAttribute : Attribute { }

    /// <summary>
    /// No members and no stated meaning; it may be placed only on parameters, so what it signals is
    /// read purely from its presence.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InvokerParameterNameAttribute : Attribute { }

    /// <summary>
    /// Marks the method that raises PropertyChanged for the property named by its argument.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute { }

    /// <summary>
    /// Indicates that method doesn't contain observable side effects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PureAttribute : Attribute { }

    /// <summary>
    /// May go on fields, properties, parameters, methods, classes, interfaces, structs and generic
    /// parameters, but not on events, delegates or enums.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter |
        AttributeTargets.Method | AttributeTargets.Class | AttributeTargets.Interface |
        AttributeTargets.Struct | AttributeTargets.GenericParameter)]
    public sealed class ProvidesContextAttribute : Attribute { }

    /// <summary>
    /// Indicates the value of the marked element could be localized or use string translations.
    /// </summary>
    /// <example><code>public string SomeText => Localizer.Text(nameof(SomeText));</code></example>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// If set to <see langword="false"/>, indicates that no explicit localization is needed for the value.
        /// </summary>
        public bool Required { get; private set; }

        /// <summary>
        /// Ctor for <see cref="LocalizationRequiredAttribute"/>.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true) { }
        /// <summary>
        /// Ctor for <see cref="LocalizationRequiredAttribute"/>.
        /// </summary>
        public LocalizationRequiredAttribute(bool required)
        {
            // The parameterless constructor chains here with true, so a bare
            // [LocalizationRequired] means Required is true. Only [LocalizationRequired(false)]
            // switches it off. AttributeTargets.All lets it mark any element.
            Required = required;
        }
    }

    /// <summary>
    /// Indicates that value of the marked element could never be <c>null</c>.
    /// </summary>
    /// <example><code>
    /// [NotNull]
    /// public object Foo() {
    ///   return null; // Warning: Possible 'null' assignment
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field | AttributeTargets.Event |
        AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.GenericParameter)]
    public sealed class NotNullAttribute : Attribute { }

    /// <summary>
    /// Indicates that collection or enumerable value does not contain null elements.
    /// </summary>
    /// <example><code>
    /// public void Foo([ItemNotNull]List&lt;String&gt; books) {
    ///   foreach (var b in books) {
    ///     if (b != null) // Warning: Expression is always true
    ///   }
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class ItemNotNullAttribute : Attribute { }

    /// <summary>
    /// Indicates that collection or enumerable value can contain null elements.
    /// </summary>
    /// <example><code>
    /// public void Foo([ItemCanBeNull]List&lt;String&gt; books) {
    ///   foreach (var b in books) {
    ///     if (b != null) // OK
    ///   }
    /// }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property |
        AttributeTargets.Delegate | AttributeTargets.Field)]
    public sealed class ItemCanBeNullAttribute : Attribute { }

    /// <summary>
    /// An empty marker allowed only on methods; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SourceTemplateAttribute : Attribute
    {
    }

    /// <summary>
    /// An empty marker allowed only on parameters; like the other markers without a summary, it
    /// carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class InstantHandleAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC master.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC model type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC partial view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcPartialViewAttribute : Attribute
    { }

    /// <summary>
    /// ASP.NET MVC attribute. Allows disabling reporting of an unknown view.
    /// Apply the attribute either to a controller by marking the class with it,
    /// or to an individual action.
    /// </summary>
    /// <example><code>
    /// [AspMvcSuppressViewError]
    /// public void ViewAttributeTest() { }
    /// </code></example>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public sealed class AspMvcSuppressViewErrorAttribute : Attribute
    { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC display template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute
    { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC editor template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute
    { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method)]
    public sealed class AspMvcViewAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that a parameter is an MVC view component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcViewComponentAttribute : Attribute
    { }
}
