/*
 * Builds on the nine-balls configuration, which runs first so that level 1 exists. It then uses
 * bid levels of 40 and sets each level-1 reward to 4.
 */
using System.Collections.Generic;

public class SilverBallRaffleManager : NineBallsRaffleManager
{
    protected override void Configure()
    {
        base.Configure();
        BuildDefaultBidLevels(40);

        // Todos os prêmios do nível 1 valem 4 créditos
        Level level1 = GetLevel(1);
        List<Prize> prizes = level1.Prizes;
        prizes.ForEach(delegate(Prize prize)
        {
            prize.Reward = 4;
        });
    }
}
