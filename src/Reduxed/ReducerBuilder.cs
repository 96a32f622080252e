using System;
using System.Linq;
using System.Reflection;

namespace vera_queen.Reduxed
{
    public static class ReducerBuilder
    {
        /// <summary>
        /// One reducer from the public methods (TState, TAction) -> TState of the given object,
        /// chosen by the action's type. An action with no method leaves the state as it is.
        /// </summary>
        public static Func<TState, object, TState> FromMethods<TState, TReducer>(TReducer reducer)
        {
            var methods = typeof(TReducer)
                .GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .Where(m => m.ReturnType == typeof(TState) && m.GetParameters().Length == 2
                    && m.GetParameters()[0].ParameterType == typeof(TState))
                .ToDictionary(m => m.GetParameters()[1].ParameterType);

            return (state, action) => methods.TryGetValue(action.GetType(), out var method)
                ? (TState)method.Invoke(method.IsStatic ? null : reducer, new[] { state, action })
                : state;
        }
    }
}
