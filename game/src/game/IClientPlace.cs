namespace game
{
    // A place clients are sent to (Client.AddTarget): it gives each client its way and takes it on arrival.
    public interface IClientPlace
    {
        void AssignClient(Client client, int index);
        void ArrivalClient(Client client);
    }
}
