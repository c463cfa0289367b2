/// <summary>
/// Internal enum: 0 to 5 in order, then gaps before CubeReceive 10 and ItemReceive 20.
/// </summary>
internal enum MailType
{
    HeartReceive,
    HeartRequest,
    ScoreBoast,
    StageBoast,
    TicketRequest,
    TicketReceive,
    CubeReceive = 10,
    ItemReceive = 20
}
