-- AWCS code rows the screens read, the first group and the first manager. Load after schema.sql.
SET NAMES utf8mb4;

-- 유형 (campaign kinds)
INSERT INTO TB_CODEMAST (GUBUN, CODE, NAME, USE_YN, ORDERBY) VALUES
('CAMPKIND', '1', '현수막', 'Y', 1),
('CAMPKIND', '2', '벽보', 'Y', 2),
('CAMPKIND', '3', '전단지', 'Y', 3),
('CAMPKIND', '4', '명함', 'Y', 4),
('CAMPKIND', '5', '선정성', 'Y', 5),
('CAMPKIND', '6', '에어라이트', 'Y', 6);

-- 발신 상태 (TB_CUST_INFO.RESULT). Every code needs a row (the lists join on it); the rows with USE_YN 'Y',
-- in ORDERBY order, are the state filter's items 1-8, which ctrlCust maps to
-- (0,1) (2,10-13) (3,4) (6) (14) (15) (20) (21). Codes 6, 20 and 21 have no name in the program.
INSERT INTO TB_CODEMAST (GUBUN, CODE, NAME, USE_YN, ORDERBY) VALUES
('STATE', '1', '대기', 'Y', 1),
('STATE', '2', '발신중', 'Y', 2),
('STATE', '3', '중지', 'Y', 3),
('STATE', '6', '상태6', 'Y', 4),
('STATE', '14', '정지', 'Y', 5),
('STATE', '15', '결번', 'Y', 6),
('STATE', '20', '상태20', 'Y', 7),
('STATE', '21', '상태21', 'Y', 8),
('STATE', '0', '대기', 'N', 10),
('STATE', '4', '중지', 'N', 11),
('STATE', '10', '미연결', 'N', 12),
('STATE', '11', '통화중', 'N', 13),
('STATE', '12', '무응답', 'N', 14),
('STATE', '13', '연결(멘트)', 'N', 15);

-- 민원 상태 (TB_CITIZEN_INFO.CITIZEN_KIND)
INSERT INTO TB_CODEMAST (GUBUN, CODE, NAME, USE_YN, ORDERBY) VALUES
('CITIZEN', '1', '요청', 'Y', 1),
('CITIZEN', '2', '승인', 'Y', 2),
('CITIZEN', '3', '반려', 'Y', 3);

-- TTS server for 멘트 관리: URL plain, ID and KEY encrypted with Mod_etc.AES256_En ('awcs', 'awcs-tts-key').
-- Point URL at the TTS server (the stand-in server answers at <its url>/tts).
INSERT INTO TB_CODEMAST (GUBUN, CODE, NAME, USE_YN, ORDERBY) VALUES
('TTS', 'URL', 'http://127.0.0.1:18080/tts', 'Y', 1),
('TTS', 'ID', 'BjWR8NIEgJ2TVmFYwLYkTQ==', 'Y', 2),
('TTS', 'KEY', 'xFJDRRFfwWaWesjrvOTh6A==', 'Y', 3);

-- 그룹
INSERT INTO TB_CUST_GROUP (PRIMARY_GID, PRIMARY_NAME, SECOND_GID, SECOND_NAME, USE_YN) VALUES
('1000', '본부', '10000', '본부', 'Y');

-- 첫 관리자: admin / admin. PWD_CHG_DATE '' asks for a new password at the first login.
INSERT INTO TB_MANAGER_INFO (PRIMARYGID, SECONDGID, MAN_ID, MAN_NAME, MAN_PW, PWD_FAIL_CNT, W_AUTH, USE_YN, LOGIN_DATE, PWD_CHG_DATE)
VALUES ('1000', '10000', 'admin', '관리자', SHA2('admin', 256), 0, '2', 'Y', DATE_FORMAT(NOW(), '%Y%m%d'), '');

-- 이번 달과 그 전 11개월의 월별 통화 테이블
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW(), '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 1 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 2 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 3 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 4 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 5 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 6 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 7 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 8 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 9 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 10 MONTH, '%Y%m'));
CALL CREATE_MONTH_TABLES(DATE_FORMAT(NOW() - INTERVAL 11 MONTH, '%Y%m'));
