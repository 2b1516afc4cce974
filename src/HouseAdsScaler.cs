using UnityEngine;
using UnityEngine.UI;

public class HouseAdsScaler : MonoBehaviour
{
    Image IMG;
    Transform TR;
    Vector3 StartScale;
    bool S;

    // Start is called before the first frame update
    void Start()
    {
        TR = transform;
        IMG = GetComponent<Image>();
        StartScale = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // PingPong of time/6 over 0.1 grows each axis by up to 0.1 over the saved scale and back,
        // one full cycle every 1.2 s.
        TR.localScale = new Vector3(Mathf.PingPong(Time.time / 6, 0.1f) + StartScale.x, Mathf.PingPong(Time.time / 6, 0.1f) + StartScale.y, Mathf.PingPong(Time.time / 6, 0.1f) + StartScale.z);
    }
}
