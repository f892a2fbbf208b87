// Stand-in for Unity's Animator (UnityEngine): no controller runs; a trigger set is written to the log.
namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        public void SetTrigger(string name) => Debug.Log("Animator " + this.name + ": trigger " + name);
    }
}
