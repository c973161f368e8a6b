/*
 * Once started, waits 10 seconds between steps while the count is positive. On the master client
 * each step spawns a networked unit from a random prefab at the first waypoint of a random way and
 * gives that unit the way.
 */
namespace CyreLor.BOTS {
    using CyreLor;
    using System.Collections;
    using UnityEngine;
    public class AIAutoSpawner: MonoBehaviour
    {
        [SerializeField]
        int count = 5;
        
        public static void Create (GameObject gameObject) 
        {
            gameObject.AddComponent<AIAutoSpawner>();
        }

        // Use this for initialization
        void Start ()
        {
            StartCoroutine(Spawning());
        }

        /// <summary>
        /// Only the master client lowers count, so other clients keep waiting. The spawn number is
        /// 99 - count after the decrement: 95 for the first of five spawns and 99 for the last.
        /// </summary>
        IEnumerator Spawning() {
            while (count > 0) {
                yield return new WaitForSeconds(10);
                if (PhotonNetwork.isMasterClient) {
                    count--;
                    int number = 99 - count;
                    Way way = ExtensionsBase.Instance<IWays>(StaticType.Ways).GetRandom();
                    var ai = PhotonNetwork.InstantiateSceneObject ("Units/" + ExtensionsBase.Instance<IConnector>(StaticType.Connector).GetRandomPrefab() , way.Waypoints[0].transform.position , way.Waypoints[0].transform.rotation, 0 , new object[] {number}).GetComponent<AISettings>();
                    ai.SetWay(way);
                }
            }
        }

    }
}
