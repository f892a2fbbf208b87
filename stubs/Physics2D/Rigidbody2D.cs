// Stand-in for Unity's Rigidbody2D (UnityEngine): a body that Physics2D moves each fixed step by its velocity, forces and MovePosition (no gravity: the game is seen from above).
namespace UnityEngine
{
    public partial class Rigidbody2D : Component
    {
        [System.NonSerialized] Vector2 m_Force;
        [System.NonSerialized] Vector2? m_MoveTarget;

        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // A continuous force (ForceMode2D.Force): it changes the velocity of a dynamic body at the next step. A body
        // whose object is inactive is out of the simulation: a force or move given then is not kept.
        public void AddForce(Vector2 force) { if (gameObject.activeInHierarchy) m_Force += force; }
        public void MovePosition(Vector2 position) { if (gameObject.activeInHierarchy) m_MoveTarget = position; }

        void OnEnable() => Physics2D.s_Bodies.Add(this);
        void OnDisable() { Physics2D.s_Bodies.Remove(this); m_Force = Vector2.zero; m_MoveTarget = null; }

        internal void Integrate(float dt)
        {
            if (m_MoveTarget is Vector2 target) { position = target; m_MoveTarget = null; m_Force = Vector2.zero; return; }
            if (!isKinematic) velocity += m_Force * (dt / (mass > 0 ? mass : 1f));
            m_Force = Vector2.zero;
            if (velocity != Vector2.zero) position += velocity * dt;
        }
    }
}
