CREATE TABLE [AlarmPost] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ChannelPostId] INT NOT NULL,
    [IsActive] BIT NOT NULL,
    [AlarmType] INT NOT NULL,
    [InDate] DATETIME NOT NULL,
    [CounterTimet] INT NOT NULL,
    [StartCounterTime] INT NOT NULL,
    [EndCounterTime] INT NOT NULL,
    [RepeatMinute] INT NOT NULL
);

CREATE TABLE [AlarmPostDay] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AlarmPostId] INT NOT NULL,
    [DayOfWeekId] INT NOT NULL
);

CREATE TABLE [AlarmToday] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [AlarmPostId] INT NOT NULL,
    [CounterTime] INT NOT NULL
);

CREATE TABLE [ChangePriceChannel] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ChannelId] INT NOT NULL,
    [LableId] INT NOT NULL,
    [ChangePriceBuy] INT NOT NULL,
    [ChangePriceSale] INT NOT NULL,
    [BothPrice] BIT NOT NULL
);

CREATE TABLE [Channel] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] NVARCHAR(MAX),
    [UserName] NVARCHAR(MAX),
    [ChatId] NVARCHAR(MAX),
    [Status] NVARCHAR(MAX),
    [CanPostMessages] BIT,
    [SendPrice] BIT NOT NULL,
    [ValidUntilDate] DATETIME,
    [EnableValidUntilDate] BIT,
    [PermisionLableFroChange] NVARCHAR(MAX),
    [StoreId] INT,
    [Trade] BIT,
    [AddressBotTrade] NVARCHAR(MAX)
);

CREATE TABLE [ChannelPost] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ChannelId] INT NOT NULL,
    [Name] NVARCHAR(MAX),
    [Header] NVARCHAR(MAX),
    [Body] NVARCHAR(MAX),
    [Footer] NVARCHAR(MAX),
    [StartTimeOnlinePrice] INT NOT NULL,
    [EndTimeOnlilePrice] INT NOT NULL,
    [Days] NVARCHAR(MAX),
    [Type] INT NOT NULL,
    [IsActive] BIT NOT NULL
);

CREATE TABLE [ChannelPostLablePrice] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ChannelPostId] INT NOT NULL,
    [LablePriceId] INT NOT NULL,
    [OrderIndex] INT NOT NULL,
    [BothPrice] BIT NOT NULL,
    [BuyPrice] BIT NOT NULL,
    [SalePrice] BIT NOT NULL
);

CREATE TABLE [City] (
    [Id] INT PRIMARY KEY,
    [FaName] NVARCHAR(100)
);

CREATE TABLE [DayOfWeek] (
    [Id] INT PRIMARY KEY,
    [FaName] NVARCHAR(50),
    [EnName] NVARCHAR(50)
);

CREATE TABLE [Item] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ItemName] NVARCHAR(100),
    [ItemValue] NVARCHAR(MAX)
);

CREATE TABLE [LablePrice] (
    [Id] INT PRIMARY KEY,
    [EnName] NVARCHAR(100),
    [FaName] NVARCHAR(100),
    [FaNameInView] NVARCHAR(100),
    [OrderIndex] INT NOT NULL,
    [StatusLable] INT NOT NULL,
    [PriceChanges] INT NOT NULL,
    [PriceChangesBuy] INT NOT NULL,
    [PriceFluctuation] INT NOT NULL
);

CREATE TABLE [LastMessageIdChannel] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ChannelId] INT NOT NULL,
    [LableId] INT NOT NULL,
    [MessageId] INT NOT NULL,
    [DateTime] DATETIME NOT NULL,
    [MessageText] NVARCHAR(MAX)
);

CREATE TABLE [LastMessageIdChannelNotEdited] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ChannelId] INT NOT NULL,
    [MessageId] INT NOT NULL
);

CREATE TABLE [Notification] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Title] NVARCHAR(MAX),
    [Message] NVARCHAR(MAX),
    [IsRead] BIT NOT NULL,
    [DateTimeCreate] DATETIME NOT NULL,
    [ErrorCode] INT NOT NULL
);

CREATE TABLE [PermissionPanel] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ParentId] INT
);

CREATE TABLE [PermissionUserPanel] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserPanelId] INT NOT NULL,
    [PermissionPanelId] INT NOT NULL
);

CREATE TABLE [PostFilter] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Name] NVARCHAR(MAX),
    [TextChannel] NVARCHAR(MAX),
    [UserNameChannel] NVARCHAR(MAX),
    [IndexLines_LableId] NVARCHAR(MAX),
    [FilterTexts] NVARCHAR(MAX),
    [RemoveTexts] NVARCHAR(MAX),
    [DateTimeCreate] DATETIME NOT NULL,
    [IsActive] BIT NOT NULL
);

CREATE TABLE [PriceGold] (
    [Id] UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    [LableId] INT NOT NULL,
    [Price] NVARCHAR(50),
    [PriceNum] FLOAT,
    [BuyPriceNum] FLOAT,
    [SalePriceNum] FLOAT,
    [DateTimeCreate] DATETIME NOT NULL,
    [ReceivedDataFrom] NVARCHAR(MAX),
    [PriceSourceId] INT
);

CREATE TABLE [PriceSource] (
    [ID] INT PRIMARY KEY,
    [Name] NVARCHAR(100),
    [IsDefault] BIT NOT NULL
);

CREATE TABLE [ReportLablePrice] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LableId] INT NOT NULL,
    [LableEnName] NVARCHAR(100),
    [LableFaName] NVARCHAR(100),
    [NewPrice] FLOAT NOT NULL,
    [PrePrice] FLOAT NOT NULL,
    [MaxPrice] FLOAT NOT NULL,
    [MinPrice] FLOAT NOT NULL,
    [BuyPrice] FLOAT NOT NULL,
    [SalePrice] FLOAT NOT NULL,
    [DirectionPrice] NVARCHAR(10),
    [Diff] NVARCHAR(50),
    [Diff_percent] NVARCHAR(50),
    [PerDateCreateNewPrice] NVARCHAR(50),
    [DateTimeCreateNewPrice] DATETIME NOT NULL,
    [PriceSourceId] INT
);

CREATE TABLE [StateSite_OP] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Date] DATETIME NOT NULL,
    [Count] INT NOT NULL
);

CREATE TABLE [StickerPhoto] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FileId] NVARCHAR(MAX)
);

CREATE TABLE [StoreApi] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StoreId] INT NOT NULL,
    [Token] NVARCHAR(100),
    [ExpireDate] DATETIME NOT NULL
);

CREATE TABLE [StoreApiLog] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StoreApiId] INT NOT NULL,
    [Date] DATETIME NOT NULL,
    [NumberOfRequest] INT NOT NULL,
    [ClientIps] NVARCHAR(MAX)
);

CREATE TABLE [Store] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FaName] NVARCHAR(100),
    [Phone] NVARCHAR(50),
    [Address] NVARCHAR(MAX),
    [CityId] INT NOT NULL,
    [CreateDate] DATETIME NOT NULL,
    [IsDelete] BIT NOT NULL
);

CREATE TABLE [StoreLablePrice] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [StoreId] INT NOT NULL,
    [LablePriceId] INT NOT NULL,
    [CustomName] NVARCHAR(100),
    [OrderIndex] INT NOT NULL,
    [PriceChangesBuy] INT NOT NULL,
    [PriceChangesSale] INT NOT NULL,
    [ShowInStorePanel] BIT NOT NULL,
    [StatusLable] INT NOT NULL,
    [PriceSourceId] INT NOT NULL
);

CREATE TABLE [TempOldPrice] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [LableId] INT NOT NULL,
    [LableName] NVARCHAR(100),
    [Category] NVARCHAR(100),
    [Price] NVARCHAR(50),
    [PriceNum] FLOAT NOT NULL
);

CREATE TABLE [User_OP] (
    [Id] BIGINT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserName] NVARCHAR(100),
    [Password] NVARCHAR(100),
    [FName] NVARCHAR(100),
    [LName] NVARCHAR(100),
    [Phone] NVARCHAR(50),
    [OfficeNember] NVARCHAR(50),
    [OfficeAddress] NVARCHAR(MAX),
    [Description] NVARCHAR(MAX),
    [Token] NVARCHAR(100),
    [ValidUntilDate] DATETIME NOT NULL,
    [Validated] BIT NOT NULL,
    [IsLogin] BIT NOT NULL
);

CREATE TABLE [UserPanel] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [FName] NVARCHAR(100),
    [LName] NVARCHAR(100),
    [UserName] NVARCHAR(100),
    [Password] NVARCHAR(100),
    [Role] NVARCHAR(50),
    [IsActive] BIT NOT NULL,
    [IsDelete] BIT NOT NULL,
    [Token] NVARCHAR(100),
    [StoreId] INT,
    [CreateDateTime] DATETIME NOT NULL
);

CREATE TABLE [UserPanelChannel] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [UserPanelId] INT NOT NULL,
    [ChannelId] INT NOT NULL
);

INSERT INTO [LablePrice] ([Id], [EnName], [FaName], [FaNameInView], [OrderIndex], [StatusLable], [PriceChanges], [PriceChangesBuy], [PriceFluctuation]) VALUES
    (1, N'IR_GOLD_18K', N'طلای 18 عیار', N'طلای 18 عیار', 1, 0, 0, 0, 0),
    (2, N'IR_GOLD_20K', N'طلای 20 عیار', N'طلای 20 عیار', 2, 0, 0, 0, 0),
    (3, N'IR_GOLD_21K', N'طلای 21 عیار', N'طلای 21 عیار', 3, 0, 0, 0, 0),
    (4, N'IR_GOLD_24K', N'طلای 24 عیار', N'طلای 24 عیار', 4, 0, 0, 0, 0),
    (5, N'IR_GOLD_OUNCE', N'انس طلا', N'انس طلا', 5, 0, 0, 0, 0),
    (6, N'IR_GOLD_995_KITCO', N'شمش 995', N'شمش 995', 6, 0, 0, 0, 0),
    (7, N'IR_GOLD_GLOBAL_GOLD_SPOT', N'طلای جهانی', N'طلای جهانی', 7, 0, 0, 0, 0),
    (8, N'IR_GOLD_MESGHAL_SILVER_995', N'مثقال نقره 995', N'مثقال نقره 995', 8, 0, 0, 0, 0),
    (9, N'IR_GOLD_SILVER_999', N'نقره 999', N'نقره 999', 9, 0, 0, 0, 0),
    (10, N'IR_GOLD_SILVER_SPOT_USD', N'انس نقره', N'انس نقره', 10, 0, 0, 0, 0),
    (11, N'IR_GOLD_SILVER_925_SHEMSH', N'نقره 925', N'نقره 925', 11, 0, 0, 0, 0),
    (12, N'PlatinumSpot', N'انس پلاتین', N'انس پلاتین', 12, 0, 0, 0, 0),
    (13, N'Mesghal', N'مثقال آبشده', N'مثقال آبشده', 13, 0, 0, 0, 0),
    (14, N'MesghalFardaAbshode', N'آبشده فردایی', N'آبشده فردایی', 14, 0, 0, 0, 0),
    (15, N'MesghalPasFardaAbshode', N'آبشده پس فردایی', N'آبشده پس فردایی', 15, 0, 0, 0, 0),
    (16, N'Mesghal_18k', N'مثقال 18 عیار', N'مثقال 18 عیار', 16, 0, 0, 0, 0),
    (17, N'Mesghal_20k', N'مثقال 20 عیار', N'مثقال 20 عیار', 17, 0, 0, 0, 0),
    (18, N'Mesghal_21K', N'مثقال 21 عیار', N'مثقال 21 عیار', 18, 0, 0, 0, 0),
    (19, N'Sekeh', N'سکه تمام بهار', N'سکه تمام بهار', 19, 0, 0, 0, 0),
    (20, N'Sekeb', N'سکه تمام بهار (ب)', N'سکه تمام بهار (ب)', 20, 0, 0, 0, 0),
    (21, N'SekehEmami', N'سکه امامی', N'سکه امامی', 21, 0, 0, 0, 0),
    (22, N'SekehBaharAzadi', N'سکه بهار آزادی', N'سکه بهار آزادی', 22, 0, 0, 0, 0),
    (23, N'SekeTamam_under86', N'سکه تمام زیر 86', N'سکه تمام زیر 86', 23, 0, 0, 0, 0),
    (24, N'Nim', N'نیم سکه', N'نیم سکه', 24, 0, 0, 0, 0),
    (25, N'Nim_under86', N'نیم سکه زیر 86', N'نیم سکه زیر 86', 25, 0, 0, 0, 0),
    (26, N'Rob', N'ربع سکه', N'ربع سکه', 26, 0, 0, 0, 0),
    (27, N'Rob_under86', N'ربع سکه زیر 86', N'ربع سکه زیر 86', 27, 0, 0, 0, 0),
    (28, N'Geram', N'سکه گرمی', N'سکه گرمی', 28, 0, 0, 0, 0),
    (29, N'BuyOtherFactorWhatcapp', N'خرید فاکتور دیگر', N'خرید فاکتور دیگر', 29, 0, 0, 0, 0),
    (30, N'ChangeOtherFactorWhatcapp', N'تعویض فاکتور دیگر', N'تعویض فاکتور دیگر', 30, 0, 0, 0, 0),
    (31, N'USD', N'دلار', N'دلار', 31, 0, 0, 0, 0),
    (32, N'EUR', N'یورو', N'یورو', 32, 0, 0, 0, 0),
    (33, N'AED', N'درهم', N'درهم', 33, 0, 0, 0, 0),
    (34, N'CNY', N'یوان', N'یوان', 34, 0, 0, 0, 0),
    (35, N'TRY', N'لیر', N'لیر', 35, 0, 0, 0, 0),
    (36, N'RUB', N'روبل', N'روبل', 36, 0, 0, 0, 0),
    (37, N'GBP', N'پوند', N'پوند', 37, 0, 0, 0, 0),
    (38, N'IRQ', N'دینار عراق', N'دینار عراق', 38, 0, 0, 0, 0),
    (39, N'KWD', N'دینار کویت', N'دینار کویت', 39, 0, 0, 0, 0);

INSERT INTO [PriceSource] ([ID], [Name], [IsDefault]) VALUES (1, N'پیش فرض', 1);

INSERT INTO [DayOfWeek] ([Id], [FaName], [EnName]) VALUES
    (1, N'شنبه', N'Saturday'),
    (2, N'یکشنبه', N'Sunday'),
    (3, N'دوشنبه', N'Monday'),
    (4, N'سه شنبه', N'Tuesday'),
    (5, N'چهارشنبه', N'Wednesday'),
    (6, N'پنجشنبه', N'Thursday'),
    (7, N'جمعه', N'Friday');

INSERT INTO [Item] ([ItemName], [ItemValue]) VALUES (N'send_abshode_to_tv', N'mesghal');

INSERT INTO [City] ([Id], [FaName]) VALUES (1, N'یزد');
