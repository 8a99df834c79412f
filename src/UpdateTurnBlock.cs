/*
 * Shows the scene's TurnManager turn count on a child UI Text, rewriting the label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateTurnBlock : MonoBehaviour
{
    Text TurnNumber;
    TurnManager turnManager;

    private void Start()
    {
        // Uses the first Text found on this object or its children.
        TurnNumber = GetComponentInChildren<Text>();
        turnManager = FindObjectOfType<TurnManager>().GetComponent<TurnManager>();
    }

    private void Update()
    {
        TurnNumber.text = "Turn: " + turnManager.turn;
    }
}
