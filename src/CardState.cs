using System;

/// <summary>
/// Model class that stores the state of the card.
/// Does not include the visual state.
/// </summary>
[Serializable]
public class CardState
{
	public bool Used = false;
	public CardRank Rank = CardRank.Ace;

    // Constructor
	public CardState( CardRank rank )
    {	
		Rank = rank;
		Used = false;
	}
	
    // Clone this card state
	public CardState Clone() 
    {
		// Copies Used as well, since the constructor always resets it to false.
		return new CardState( Rank ) 
							{ 
								Used=Used,
							};
	}
}
