/*
 * Entity wrapper that shows one named sprite from an asynchronously loaded sprite collection. Load
 * creates the sprite under the entity right away and parents the entity to the battle app. It sets
 * the collection and sprite only when the collection arrives, then runs the optional callback.
 */
using UnityEngine;

internal class tk2dSpriteEx : Entity
{
    private tk2dSprite m_Sprite;
    private bool m_IsLoaded;

    public void Load(string collectName, string spriteName, System.Action callback)
    {
        m_Sprite = tk2dUtil.CreateTk2dSprite(collectName, 12);
        // The sprite's object lives under the entity, so destroying the entity destroys it.
        m_Sprite.transform.parent = aTrans;
        aParent = BattleApp.aBattleApp.transform;
        aLocalScale = Vector3.one;

        ResManager.ReqSpriteCollection(collectName, (tk2dSpriteCollection coll) =>
        {
            m_IsLoaded = true;
            // Skips setup if the sprite object was destroyed before the collection arrived; the
            // loaded flag is set regardless.
            if (!m_Sprite)
            {
                return;
            }

            m_Sprite.Collection = coll.spriteCollection;
            m_Sprite.SetSprite(-1);
            m_Sprite.scale = Vector3.one;
            m_Sprite.SetSprite(spriteName);

            if (callback != null)
            {
                callback();
            }
        });
    }

    public void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
