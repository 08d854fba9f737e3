/*
 * Sets the dialogue text and widens its background sprite by WordSize per character.
 */
using TMPro;
using UnityEngine;

public class 对话框 : MonoBehaviour
{
    public TextMeshPro Text;

    public SpriteRenderer Boundery;
    public float WordSize = 0.3f;
    public  void SetWord(string Word)
    {
        Text.text = Word;


        // With 10 characters and WordSize 0.3, the sprite becomes 3.35 wide and 1 high.
        Boundery.size = new Vector2(0.35f, 1)+Vector2.right*WordSize*Word.Length;


    }



}
