using UnityEngine;

public class Follow : MonoBehaviour
{
    public Transform m_Player;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Height difference is dropped, so turning and moving stay on the horizontal plane.
        Vector3 dir = new Vector3(m_Player.position.x - transform.position.x, 0, m_Player.position.z - transform.position.z).normalized;
        transform.forward = Vector3.Lerp(transform.forward, dir, 0.2f);
        transform.position += transform.forward * Time.deltaTime * 2f;
    }
}
