/*
 * Floating text effect. The object starts at zero scale, then grows to Scale while rising fast
 * over the first 0.2 seconds. It holds until 1 second, then fades and drifts upward, and destroys
 * itself after 2 seconds. The tk2dTextMesh on the same object is fetched in Start, and each color
 * change is committed so it shows.
 */
using UnityEngine;

public class TextAni : MonoBehaviour
{
    private float m_AddTime;
    private tk2dTextMesh m_Text;
    private float m_MoveSpeed = 200f;
    public Vector3 Scale = Vector3.one;

    private void Start()
    {
        m_Text = gameObject.GetComponent<tk2dTextMesh>();
        transform.localScale = Vector3.zero;
    }

    private void Update()
    {
        m_AddTime += Time.deltaTime;
        if (m_AddTime > 2f)
        {
            Object.Destroy(gameObject);
            return;
        }

        if (m_AddTime < 0.2f)
        {
            // Scale grows to full over the first 0.2 seconds.
            transform.localScale = Scale * m_AddTime / 0.2f;
            Vector3 position = transform.localPosition;
            position.y += Time.deltaTime * 500f;
            position.z += Time.deltaTime * 10f;
            transform.localPosition = position;
        }
        else if (m_AddTime > 1f)
        {
            Color color = m_Text.color;
            // Alpha is 0.4 at 1 s, 0.1 at 1.5 s and reaches zero near 1.67 s, so the text is
            // invisible for the last third of a second before destruction.
            color.a = 1f - m_AddTime * 0.6f;
            m_Text.color = color;
            m_Text.Commit();

            Vector3 position = transform.localPosition;
            position.y += Time.deltaTime * m_MoveSpeed;
            position.z += Time.deltaTime * 10f;
            transform.localPosition = position;
        }
        else
        {
            // Between 0.2 and 1 s the scale snaps to exactly Scale, since the last growing frame
            // stops just short of it.
            transform.localScale = Scale;
        }
    }
}
