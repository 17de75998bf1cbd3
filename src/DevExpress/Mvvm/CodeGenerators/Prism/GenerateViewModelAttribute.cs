/*
 * Declares marker attributes for a view-model generator. AttributeUsage limits each one to a
 * single target: fields, methods or classes. They hold only settable options and have no behavior
 * of their own.
 */
using System;

namespace DevExpress.Mvvm.CodeGenerators.Prism
{
    [AttributeUsage(AttributeTargets.Field)]
    class GeneratePropertyAttribute : Attribute
    {
        public bool IsVirtual { get; set; }
        public string OnChangedMethod { get; set; }
        public string OnChangingMethod { get; set; }
        public AccessModifier SetterAccessModifier { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    class GenerateCommandAttribute : Attribute
    {
        public string ObservesCanExecuteProperty { get; set; }
        /// <summary>
        /// Because ObservesProperties is an array, null and an empty array are separate states for
        /// any code that reads the attribute.
        /// </summary>
        public string[] ObservesProperties { get; set; }
        public string CanExecuteMethod { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    class GenerateViewModelAttribute : Attribute
    {
        public bool ImplementINotifyPropertyChanging { get; set; }
        public bool ImplementIActiveAware { get; set; }
    }
}
