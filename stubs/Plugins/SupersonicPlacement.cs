// Stands in for the Supersonic (ironSource) ads SDK's reward placement (the game reads none of it).
public class SupersonicPlacement
{
}
