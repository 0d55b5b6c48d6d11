/*
 * Serves uses through visiting clients. Each cycle calls a client to a start waypoint, and when
 * the client arrives it is hidden while a seated helper plays its work animation. A use is added
 * to the counter, the loop waits until the use is fully consumed, and the client is then sent
 * home. In moving mode each cycle brings a new client; in standing mode one client stays for all
 * cycles, and the helper steps through its animation with Next.
 */
using game;
using System.Collections;
using UnityEngine;

namespace Interactable
{
    public class PeopleUseRegenerator : UseRegenerator, IClientPlace
    {
        [SerializeField]
        private bool IsMove = true;

        private Client ArrivedClient;
        private SitClient Helper;
        private Point ClientStartPoint;
        [SerializeField]
        protected RuntimeAnimatorController ClientAnimator;

        protected override IEnumerator LiveCicle(int count) {
            // Child 0 of ClientPositions is the arrival point and child 1 is the helper's seat,
            // and both are snapped to the nearest waypoint.
            var children = transform.Find("ClientPositions");
            ClientStartPoint = CWaypoints.Instance.GetNearPoint(children.GetChild(0).position);
            Point point = CWaypoints.Instance.GetNearPoint(children.GetChild(1).position);

            // LiveCicle can run again for the same object, so the helper and the work-start
            // listener are added only once.
            bool isFirst = Helper == null;
            if (isFirst) {
                Helper = transform.Find("Client").gameObject.AddComponent<SitClient>();
            }
            Helper.Instantiate(point);
            yield return null;
            if (!IsMove && isFirst) {
                GetComponent<WorkerController>().OnWorkStart.AddListener(Helper.Next);
            }

            yield return IsMove ? LiveMove(count) : LiveStand(count);
        }

        private IEnumerator LiveMove(int count) {
            for (int i = 0; i < count; i++) {

                yield return new WaitForSeconds(DeltaTime);
                ClientAnimationSet animation = new ClientAnimationSet();
                animation.Add(ClientAnimator);
                Client.AddTarget(ClientStartPoint, this, 1, animation);
                // Set by ArrivalClient when the client reaches this place.
                while (ArrivedClient == null) {
                    yield return null;
                }
                // Retries every frame until the counter accepts the use, for example while its
                // timer is running or it is full.
                while (!_useCounter.AddUseCount(1)) {
                    yield return null;
                }
                while (_useCounter.UseCount > 0) {
                    yield return null;
                }
                FreeClient();
                // Cleared so that the next cycle waits for a new arrival.
                ArrivedClient = null;
            }
        }
        private IEnumerator LiveStand(int count) {
            ClientAnimationSet animation = new ClientAnimationSet();
            animation.Add(ClientAnimator);
            Client.AddTarget(ClientStartPoint, this, 1, animation);
            while (ArrivedClient == null) {
                yield return null;
            }
            
            for (int i = 0; i < count; i++) {
                
                yield return new WaitForSeconds(DeltaTime);
                Helper.Next();
                while (!_useCounter.AddUseCount(1)) {
                    yield return null;
                }
                while (_useCounter.UseCount > 0) {
                    yield return null;
                }
                Helper.Next();
            }
            FreeClient();
            ArrivedClient = null;
        }

        protected virtual void FreeClient() {
            Helper.Stop();
            ArrivedClient.MoveClientHome(ClientStartPoint);
        }


        /// <summary>
        /// Hides the real client and lets the helper show the client's own animator in its Work
        /// state.
        /// </summary>
        public void ArrivalClient(Client _client) {
            _client.SetWorkAnimation("Invisible");
            ArrivedClient = _client;
            Helper.Play(ArrivedClient.GetAnimatorController(), "Work");
        }

        public void AssignClient(Client client, int count) {
            client.MoveTo(this, Helper.Position, 0);
        }
    }
}
