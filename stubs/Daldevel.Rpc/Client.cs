namespace Daldevel.Rpc.Rpc
{
    public class Client
    {
        public Client(TcpClientSettings settings)
        {
        }
        public event Action<Client> OnDisconnection;
        public event EventHandler<string> OnError;
        public void RegisterCallee(object callee)
        {
            throw new NotImplementedException();
        }
        public T InstanciateProxy<T>() where T : class
        {
            throw new NotImplementedException();
        }
    }
}
