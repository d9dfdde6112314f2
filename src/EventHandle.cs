/// <summary>
/// Event delegates of EventManager, named by their argument count; each argument is passed
/// boxed, except the coin and XP events, which carry their numbers as they are.
/// </summary>
public delegate void EventHandle(object arg);

public delegate void EventHandle_2(object arg1, object arg2);

public delegate void EventHandle_3(object arg1, object arg2, object arg3);

/// <summary>
/// Total coins, the delay before the label starts counting, and the number of counting steps.
/// </summary>
public delegate void EventHandle_4(double totalCoins, float delay, long steps);

/// <summary>
/// Total XP and the XP the current level needs.
/// </summary>
public delegate void EventHandle_5(double totalXp, double xpForNextLevel);
