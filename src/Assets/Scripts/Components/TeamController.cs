/*
 * Pushes a team number to every ITeam component on this object and its active children. Start
 * applies the Inspector value. The component list is gathered on the first SetTeam and then
 * reused, so children added later are not updated.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace CyreLor
{
    public class TeamController : MonoBehaviour
    {
        [SerializeField]
        private int team;

        private ITeam[] teams;

        void Start()
        {
            SetTeam(team);
        }

        public void SetTeam(int team)
        {
            this.team = team;
            if (teams == null)
            {
                teams = GetComponentsInChildren<ITeam>();
            }
            for (int i = 0; i < teams.Length; i++)
            {
                teams[i].Team = team;
            }
        }
    }
}
