using Xunit;

// 게임은 정적 상태를 쓰므로 테스트를 하나씩 돌림
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test class joins this collection, so the classes also run one at a time as a group.
/// </summary>
[CollectionDefinition("Game")]
public class GameCollection { }
