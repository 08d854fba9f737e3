/*
 * 出现 detaches the object, shows Text, and over 3 seconds lifts it 1 unit and fades it to
 * transparent white, destroying it when the fade tween is killed.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
public class 文本 : MonoBehaviour
{
    public string Text;
    public TextMeshPro Textmeshpro;
    public void 出现(){
        transform.parent=null;
        Textmeshpro.text=Text;
        transform.DOMoveY(transform.position.y+1f, 3);
         DOTween.To(() => Textmeshpro.color, (X) => Textmeshpro.color = X, new Color(1, 1, 1, 0), 3).OnKill(()=>
        {
            Destroy(gameObject);
        });
        
    }
}
