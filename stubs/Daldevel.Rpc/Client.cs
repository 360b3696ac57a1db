// Stand-in for the RPC library that cannot be had: calls both ways over one TCP socket, one JSON
// message a line; each call is answered, and calls that arrive while another waits are served.
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Daldevel.Rpc.Proxy;

namespace Daldevel.Rpc.Rpc
{
    /// <summary>
    /// One end of an RPC link. Calls made through a proxy from <see cref="InstanciateProxy{T}"/>
    /// run on the callee the peer registered with <see cref="RegisterCallee"/>.
    /// </summary>
    public class Client : IProxyCallbackHandler
    {
        private readonly TcpClientSettings settings;
        private readonly List<object> callees = new List<object>();
        private readonly ConcurrentDictionary<long, TaskCompletionSource<Message>> pending = new ConcurrentDictionary<long, TaskCompletionSource<Message>>();
        private TcpClient tcpClient;
        private StreamWriter writer;
        private long lastId;

        public Client(TcpClientSettings settings)
        {
            this.settings = settings;
        }

        internal Client(TcpClient tcpClient)
        {
            Start(tcpClient);
        }

        /// <summary>
        /// Raised once when the link closes or fails.
        /// </summary>
        public event Action<Client> OnDisconnection;

        /// <summary>
        /// Raised when the peer cannot be reached.
        /// </summary>
        public event EventHandler<string> OnError;

        /// <summary>
        /// Serves the peer's calls with this object: an <see cref="IProxyCallbackHandler"/> takes
        /// every call, any other object the calls of its own methods.
        /// </summary>
        public void RegisterCallee(object callee)
        {
            lock (callees)
            {
                callees.Add(callee);
            }

            EnsureConnected();
        }

        /// <summary>
        /// A proxy whose calls run on the peer: an interface through DispatchProxy, a class through
        /// its constructor taking an <see cref="IProxyCallbackHandler"/>.
        /// </summary>
        public T InstanciateProxy<T>() where T : class
        {
            EnsureConnected();
            if (typeof(T).IsInterface)
            {
                var proxy = DispatchProxy.Create<T, CallProxy>();
                ((CallProxy)(object)proxy).Handler = this;
                return proxy;
            }

            return (T)Activator.CreateInstance(typeof(T), (IProxyCallbackHandler)this);
        }

        /// <summary>
        /// Closes the link.
        /// </summary>
        public void Close()
        {
            tcpClient?.Close();
        }

        object IProxyCallbackHandler.HandleProxyCallback(string interfaceName, string methodName, object[] parameters, MethodBase method)
        {
            var types = method.GetParameters().Select(p => p.ParameterType).ToArray();
            var call = new Message
            {
                Id = Interlocked.Increment(ref lastId),
                Type = method.DeclaringType.AssemblyQualifiedName,
                Interface = interfaceName,
                Method = methodName,
                Params = types.Select(t => t.AssemblyQualifiedName).ToArray(),
                Args = parameters.Select((a, i) => JsonSerializer.SerializeToElement(a, Element(types[i]))).ToArray()
            };
            var answer = new TaskCompletionSource<Message>(TaskCreationOptions.RunContinuationsAsynchronously);
            pending[call.Id] = answer;
            try
            {
                Send(call);
                var reply = answer.Task.GetAwaiter().GetResult();
                if (reply.Error != null)
                {
                    throw new InvalidOperationException(reply.Error);
                }

                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i].IsByRef)
                    {
                        parameters[i] = ToObject(reply.Args[i], Element(types[i]));
                    }
                }

                return ToObject(reply.Result, (method as MethodInfo)?.ReturnType ?? typeof(object));
            }
            finally
            {
                pending.TryRemove(call.Id, out _);
            }
        }

        private void EnsureConnected()
        {
            if (tcpClient != null)
            {
                return;
            }

            try
            {
                var connection = new TcpClient();
                connection.Connect(settings.Host, settings.Port);
                Start(connection);
            }
            catch (Exception e)
            {
                OnError?.Invoke(this, e.Message);
            }
        }

        private void Start(TcpClient connection)
        {
            tcpClient = connection;
            writer = new StreamWriter(connection.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            new Thread(Read) { IsBackground = true }.Start();
        }

        private void Send(Message message)
        {
            var link = writer ?? throw new IOException("Not connected");
            lock (link)
            {
                link.WriteLine(JsonSerializer.Serialize(message));
            }
        }

        private void Read()
        {
            try
            {
                var reader = new StreamReader(tcpClient.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var message = JsonSerializer.Deserialize<Message>(line);
                    if (message.Reply)
                    {
                        if (pending.TryGetValue(message.Id, out var answer))
                        {
                            answer.TrySetResult(message);
                        }
                    }
                    else
                    {
                        Task.Factory.StartNew(() => Serve(message), TaskCreationOptions.LongRunning);
                    }
                }
            }
            catch (Exception)
            {
            }

            writer = null;
            tcpClient.Close();
            foreach (var answer in pending.Values)
            {
                answer.TrySetException(new IOException("Connection lost"));
            }

            OnDisconnection?.Invoke(this);
        }

        private void Serve(Message call)
        {
            var reply = new Message { Id = call.Id, Reply = true };
            try
            {
                var types = call.Params.Select(Type.GetType).ToArray();
                var args = call.Args.Select((a, i) => ToObject(a, Element(types[i]))).ToArray();
                object callee;
                lock (callees)
                {
                    callee = callees.Find(c => c.GetType().Name == call.Interface || c.GetType().GetInterface(call.Interface) != null)
                        ?? callees.Find(c => c is IProxyCallbackHandler);
                }

                object result;
                if (callee is IProxyCallbackHandler handler)
                {
                    result = handler.HandleProxyCallback(call.Interface, call.Method, args, Type.GetType(call.Type)?.GetMethod(call.Method, types));
                }
                else
                {
                    var method = callee?.GetType().GetMethod(call.Method, types) ?? throw new MissingMethodException(call.Interface, call.Method);
                    result = method.Invoke(callee, args);
                }

                reply.Result = JsonSerializer.SerializeToElement(result);
                reply.Args = args.Select((a, i) => JsonSerializer.SerializeToElement(a, Element(types[i]))).ToArray();
            }
            catch (Exception e)
            {
                reply.Error = (e.InnerException ?? e).Message;
            }

            try
            {
                Send(reply);
            }
            catch (Exception)
            {
            }
        }

        private static Type Element(Type type)
        {
            return type.IsByRef ? type.GetElementType() : type;
        }

        private static object ToObject(JsonElement? element, Type type)
        {
            return type == typeof(void) || element == null ? null : element.Value.Deserialize(type);
        }

        /// <summary>
        /// A call (Reply false) or its answer, matched by Id.
        /// </summary>
        private class Message
        {
            public long Id { get; set; }
            public bool Reply { get; set; }
            public string Type { get; set; }
            public string Interface { get; set; }
            public string Method { get; set; }
            public string[] Params { get; set; }
            public JsonElement[] Args { get; set; }
            public JsonElement? Result { get; set; }
            public string Error { get; set; }
        }

        /// <summary>
        /// Sends each call of an interface proxy through <see cref="Handler"/>.
        /// </summary>
        public class CallProxy : DispatchProxy
        {
            internal IProxyCallbackHandler Handler { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                return Handler.HandleProxyCallback(targetMethod.DeclaringType.Name, targetMethod.Name, args, targetMethod);
            }
        }
    }
}
