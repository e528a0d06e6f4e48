namespace ElbeRix.Framework.Serialization
{
    using System;
    using System.Threading.Tasks;
    using ElbeRix.Framework.Serialization.Manual;

    /// <summary>
    /// Holds per-type context stacks and queues of deferred actions for one pack or unpack run.
    /// </summary>
    public class PackingContext : IDisposable
    {
        private readonly System.Collections.Generic.Stack<System.Collections.Generic.List<Action>> queues;

        private readonly System.Collections.Generic.IReadOnlyDictionary<Type, string> compactTypeFields;

        public PackingContext(Formatter formatter, Writer writer, IUnpackingTypeResolver typeResolver, ITypeConverterResolver typeConverterResolver)
        {
            if (formatter == null) throw new ArgumentNullException("formatter");
            if (writer == null) throw new ArgumentNullException("writer");
            if (typeResolver == null) throw new ArgumentNullException("typeResolver");

            this.Formatter = formatter;
            this.Writer = writer;
            this.TypeResolver = typeResolver;
            this.TypeConverterResolver = typeConverterResolver;
            this.queues = new System.Collections.Generic.Stack<System.Collections.Generic.List<Action>>();
        }

        /// <summary>
        /// A context for the manual converters only: it has no formatter or type resolver, and
        /// writes the compact type fields given.
        /// </summary>
        public PackingContext(Writer writer, ITypeConverterResolver typeConverterResolver, System.Collections.Generic.IReadOnlyDictionary<Type, string> compactTypeFields)
        {
            this.Writer = writer;
            this.TypeConverterResolver = typeConverterResolver;
            this.compactTypeFields = compactTypeFields;
            this.queues = new System.Collections.Generic.Stack<System.Collections.Generic.List<Action>>();
        }

        public Formatter Formatter
        {
            get;
            private set;
        }

        public Writer Writer
        {
            get;
            private set;
        }

        public IUnpackingTypeResolver TypeResolver
        {
            get;
            private set;
        }

        public ITypeConverterResolver TypeConverterResolver
        {
            get;
            private set;
        }

        /// <summary>
        /// True for a context made with compact type fields, whose writers shorten type names.
        /// </summary>
        public bool HasCompactContext()
        {
            return this.compactTypeFields != null;
        }

        private readonly System.Collections.Generic.Dictionary<Type, System.Collections.Generic.Stack<object>> contexts = new System.Collections.Generic.Dictionary<Type, System.Collections.Generic.Stack<object>>();

        /// <summary>
        /// Drops the pushed contexts and queued actions, so the context keeps nothing alive.
        /// </summary>
        public void Dispose()
        {
            this.contexts.Clear();
            this.queues.Clear();
        }

        public PackingContainer Pack(ICanBePacked thing)
        {
            return Packer.Pack(thing, this);
        }

        /// <summary>
        /// Lets callers chain optional contexts without a null check of their own.
        /// </summary>
        public PackingContext PushIfNotNull<TContext>(TContext thing)
        {
            if (thing == null)
                return this;

            return this.Push(thing);
        }

        public PackingContext Push<TContext>(TContext thing)
        {
            if (thing == null)
                throw new ArgumentNullException("thing");

            // Keyed by the static type argument, not the runtime type; Peek of another type finds
            // a context of that type (a scope kept under its class is asked for by its interface).
            if (!this.contexts.ContainsKey(typeof(TContext)))
                this.contexts[typeof(TContext)] = new System.Collections.Generic.Stack<object>();

            this.contexts[typeof(TContext)].Push(thing);

            return this;
        }

        public TContext Peek<TContext>()
        {
            if (!this.contexts.TryGetValue(typeof(TContext), out var stack))
                stack = this.contexts.Values.FirstOrDefault(s => s.Count > 0 && s.Peek() is TContext)
                    ?? throw new ProgrammerSanityException(string.Format("There is no context of type {0} in the packing context", typeof(TContext).Name));

            return (TContext)stack.Peek();
        }

        /// <summary>
        /// Like Peek, but gives fallback instead of throwing when no context of the type was pushed.
        /// </summary>
        public TContext TryPeek<TContext>(TContext fallback)
        {
            if (!this.contexts.TryGetValue(typeof(TContext), out var stack) || stack.Count == 0)
                return fallback;

            return (TContext)stack.Peek();
        }

        public void Pop<TContext>()
        {
            this.Pop(typeof(TContext));
        }

        public void Pop(Type type)
        {
            // Popping a type that was never pushed does nothing.
            if (this.contexts.ContainsKey(type))
                this.contexts[type].Pop();
        }

        /// <summary>
        /// Runs the action with scope pushed as a TScope context, and pops it afterwards even when
        /// the action throws.
        /// </summary>
        public void WithScope<TScope>(TScope scope, Action action)
        {
            this.Push(scope);
            try
            {
                action();
            }
            finally
            {
                this.Pop<TScope>();
            }
        }

        public TResult WithScope<TScope, TResult>(TScope scope, Func<TResult> func)
        {
            this.Push(scope);
            try
            {
                return func();
            }
            finally
            {
                this.Pop<TScope>();
            }
        }

        public async ValueTask WithScopeAsync<TScope>(TScope scope, Func<ValueTask> func)
        {
            this.Push(scope);
            try
            {
                await func();
            }
            finally
            {
                this.Pop<TScope>();
            }
        }

        public async ValueTask<TResult> WithScopeAsync<TScope, TResult>(TScope scope, Func<ValueTask<TResult>> func)
        {
            this.Push(scope);
            try
            {
                return await func();
            }
            finally
            {
                this.Pop<TScope>();
            }
        }

        /// <summary>
        /// Runs func with a fresh queue and then the actions it queued, as UnpackMany does for
        /// packed data, so objects read in func can be linked once all of them exist.
        /// </summary>
        public async ValueTask WithQueueAsync(Func<ValueTask> func)
        {
            PushQueue();
            try
            {
                await func();
                ExecuteQueue();
            }
            finally
            {
                PopQueue();
            }
        }

        public T Unpack<T>(PackingContainer packed) where T : class
        {
            return Unpacker.Unpack<T>(packed, this);
        }

        public void Queue(Action action)
        {
            // Needs PushQueue first, or Peek throws on the empty stack.
            queues.Peek().Add(action);
        }

        internal void ExecuteQueue()
        {
            // Runs only the innermost queue and does not clear it.
            foreach (var action in queues.Peek())
                action();
        }

        internal void PushQueue()
        {
            queues.Push(new System.Collections.Generic.List<Action>());
        }

        internal void PopQueue()
        {
            queues.Pop();
        }
    }
}
