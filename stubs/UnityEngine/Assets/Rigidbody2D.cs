// Stand-in for Unity's UnityEngine.Rigidbody2D (engine stand-in; its velocity moves the object each frame).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        static Rigidbody2D() { Engine.PostUpdate += Move; }

        /// <summary>Each frame every body on an active object moves by its velocity.</summary>
        static void Move()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in FindObjectsOfType<Rigidbody2D>())
            {
                Transform t = body.transform;
                Vector3 p = t.position;
                t.position = new Vector3(p.x + body.velocity.x * dt, p.y + body.velocity.y * dt, p.z);
            }
        }
    }
}
