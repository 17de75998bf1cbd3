// Stand-in for the framework's System.Activities: the few workflow types the plug-in's activities
// and the host use, with the framework's member signatures.
using System.Collections.Generic;
using System.Linq;

namespace System.Activities
{
    public abstract class Activity
    {
        protected Activity()
        {
            DisplayName = GetType().Name;
        }

        public string DisplayName { get; set; }
    }

    public abstract class Activity<TResult> : Activity
    {
        internal abstract TResult Run(CodeActivityContext context);
    }

    public abstract class CodeActivity<TResult> : Activity<TResult>
    {
        protected CodeActivity()
        {
        }

        protected abstract TResult Execute(CodeActivityContext context);

        internal override TResult Run(CodeActivityContext context) => Execute(context);
    }

    public class ActivityContext
    {
        internal ActivityContext()
        {
        }
    }

    public sealed class CodeActivityContext : ActivityContext
    {
        internal CodeActivityContext()
        {
        }
    }

    public sealed class InArgument<T>
    {
        private readonly T _value;

        public InArgument()
        {
        }

        public InArgument(T constValue)
        {
            _value = constValue;
        }

        public T Get(ActivityContext context) => _value;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RequiredArgumentAttribute : Attribute
    {
    }

    public static class WorkflowInvoker
    {
        /// <summary>
        /// Hands each input to the activity's argument of that name (an argument left without
        /// one reads as default), then runs the activity and returns its result.
        /// </summary>
        public static TResult Invoke<TResult>(Activity<TResult> workflow, IDictionary<string, object> inputs)
        {
            var arguments = workflow.GetType().GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(InArgument<>));
            foreach (var argument in arguments)
            {
                if (inputs != null && inputs.TryGetValue(argument.Name, out var value))
                    argument.SetValue(workflow, Activator.CreateInstance(argument.PropertyType, value));
                else if (argument.GetValue(workflow) == null)
                    argument.SetValue(workflow, Activator.CreateInstance(argument.PropertyType));
            }
            return workflow.Run(new CodeActivityContext());
        }
    }
}
