namespace game
{
    // A place a worker is sent to (Worker.AddTarget): it is told when it is the worker's current target
    // and when the worker has arrived; it ends the work with worker.StopWorking(this).
    public interface IWorkerInteraction
    {
        void AssignWorker(Worker worker);
        void ArrivedWorker(Worker worker);
    }
}
