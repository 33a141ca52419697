using UnityEngine;

public class GlassBreaker : MonoBehaviour {

    // we save the velocity rather than checking it at collision so we are sure we are not checking the glass

    private Vector3 vel;
    private BreakGlass g;

    void FixedUpdate() {
        vel = rigidbody.velocity;
    }
    void OnCollisionEnter(Collision col) {
        if(col.gameObject.GetComponent<BreakGlass>() != null) {
            g = col.gameObject.GetComponent<BreakGlass>();
            // Uses the velocity from the last physics step, before the collision response changed
            // it, so the body keeps moving through the glass at reduced speed.
            rigidbody.velocity = vel * g.SlowdownCoefficient;
            
            // Velocity is tested before impulse; the first threshold met breaks the pane and ends
            // the checks.
            if(g.BreakByVelocity) {
                if(col.relativeVelocity.magnitude >= g.BreakVelocity) {
                    col.gameObject.GetComponent<BreakGlass>().BreakIt();
                    return;
                }
                
            }
            if(g.BreakByImpulse) {
                // Impulse here is relative speed times own mass, e.g. 20 m/s × 0.5 kg = 10.
                if(col.relativeVelocity.magnitude * rigidbody.mass >= g.BreakImpulse) {
                    col.gameObject.GetComponent<BreakGlass>().BreakIt();
                    return;
                }
                
            }
        } 
    }
}
